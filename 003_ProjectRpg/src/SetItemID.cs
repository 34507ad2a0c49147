/// <summary>
/// Numbers sets 50–63. VampireSet's explicit 59 repeats the implicit count.
/// </summary>
public enum SetItemID
{
	None = 0,
	BlessingSet	= 50,
	SoulSet,
	AncientSet,
	WingSet,
	ArticleSet,
	SheenSet,
	LuxurySet,
	HellSet,
	CrystalSet,
	
	VampireSet = 59,
	RevengeSet,
	MiracleSet,
	ProvokeSet,
	ImmuneSet,
}
