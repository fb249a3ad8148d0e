/*
 * Int kept in ObscuredPrefs under SaveKeyName. PlusValue reads, adds and writes back, so a
 * negative amount lowers it.
 */
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class IntSaver
{
    public string SaveKeyName;

    public int GetValue()
    {
        return ObscuredPrefs.GetInt(SaveKeyName);
    }

    public void SetValue(int value)
    {
        ObscuredPrefs.SetInt(SaveKeyName, value);
    }

    public void PlusValue(int plusValue)
    {
        SetValue(GetValue() + plusValue);
    }
}
