using System;

/// <summary>
/// Package row: the items (code and count) a package item code gives.
/// </summary>
[Serializable]
public class dfItemPackageInfo : dfFactoryItemBase
{
	[Serializable]
	public class PackageItem
	{
		public string itemcode;
		public int count;
	}

	public string itemcode;
	public EPackageItemType eItemType;
	public PackageItem[] PackageData = new PackageItem[] { };
}
