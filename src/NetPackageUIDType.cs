using System;

/// <summary>
/// Identifies a factory row across all tables: the table's number in GameFactory's load order and
/// the row's factory index. Sent over the network so every peer resolves the same row.
/// </summary>
[Serializable]
public class NetPackageUIDType
{
	public int factoryType;
	public int factoryID;

	public NetPackageUIDType()
	{
	}

	public NetPackageUIDType(int type, int id)
	{
		factoryType = type;
		factoryID = id;
	}

	public NetPackageUIDType(NetPackageUIDType other)
	{
		if (other != null)
		{
			factoryType = other.factoryType;
			factoryID = other.factoryID;
		}
	}

	public override string ToString()
	{
		return factoryType + ":" + factoryID;
	}
}
