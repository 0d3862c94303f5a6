using JsonFx.Json;

/// <summary>
/// One row per board and level.
/// </summary>
public class BoardLevelTable {
	public int ID;
	public int BoardID;
	public int Level;
	public int CoinMagnification;	// 코인 추가 획득 계수
	public int offlineCoin;	// 오프라인 보상 코인 계수
}
