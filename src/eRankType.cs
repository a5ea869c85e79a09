/// <summary>
/// Twenty rank codes from RCT (0) to GA (19); MAX equals 20.
/// </summary>
public enum eRankType
{
	RCT,
	PVT,
	PFC,
	CPL,
	SGT,
	SSG,
	SFC,
	MSG,
	CSM,
	LT2,
	LT1,
	CPT,
	MAJ,
	LTC,
	COL,
	BG,
	MG,
	LTG,
	GEN,
	GA,
	MAX
}
