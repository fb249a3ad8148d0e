[System.Serializable]
public struct ColorContentsInfo
{
    public ColorEnum myColorEnum;
    public int Level;
    public UnitCard[] SameColorCardSizeArray;
    [UnityEngine.SerializeField]
    string SaveLevelKeyName; //레벨 넘버, 구분하기 쉽게 특정 문자열 앞에 붙여줌

    public BoolSaver isUsable;//그 색상의 사용 여부

    public void SaveLevelValue() {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(SaveLevelKeyName + myColorEnum, Level);
    }
    public void LoadLevelValue() {
        Level=  CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(SaveLevelKeyName + myColorEnum,0);
    }
}
