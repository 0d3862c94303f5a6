using JsonFx.Json;

/// <summary>
/// attrs is filled externally, and the array length is not checked here.
/// </summary>
public class CharacterTable {
	public int ID;
	public string name;
	public string detail;
	public int unlockCondition;	// 캐릭터 뽑기 대상 해금 조건 비용
	public int luckPrice;	// 캐릭터 뽑기 1번 비용
	public string showAttrs;
	public int[] attrs;	// 캐릭터 레벨업 재료로 주는 경험치
}
