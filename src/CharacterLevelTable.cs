using JsonFx.Json;

public class CharacterLevelTable {
	public int ID;
	public int characterID;
	public int LevelID;
	public int priceCost; // 캐릭터 아이콘 클릭시 지불하는 color 수치
	public int skillID;
	public int skillValue;
	public int health;
	public int defense;
	public int landing;
	public int ComboCoin;
	/// <summary>
	/// These defaults apply when the row data leaves the fields unset.
	/// </summary>
	public float preLandingTime = 6f;
	public float turnSpeed = 1f;
	public float FlipCoin;
	public float AdditionalRecovery;		// 추가 회복 능력
	public float SpeedUpTime;				// 가속 성능 지속 시간
	public float SpeedUpPower;				// 가속 성능
	public int perfectLandRange;			// 몇 칸 단위로 착지 했을때 perfect 인지
	public int perfectLandHealthRecovery;	// perfect 착지 했을때 회복되는 health 수치
	public int perfectLandCoin;

	public float[] Abilitys;
}
