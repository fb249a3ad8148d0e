/*
 * Holds a serialized card table for one category: color entries whose cards are indexed by size,
 * plus an ordered list of equipped color indices saved through ObscuredPrefs under SaveKeyName
 * followed by the slot position. The load methods restore the equipped list and each color's
 * level. Lookups index by color, then size, either directly or through an equipped slot. MakeDice
 * draws equipped colors into tmpArray, which callers read after the call.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public struct DropCardColors
{
    [SerializeField]
    private string SaveKeyName;
    public int[] equipCardNumbers;
    public ColorContentsInfo[] colorContentsInfos;

    [HideInInspector]public int[] tmpArray;
    public void SaveEquipValues()
    {
        for (int i = 0; i < equipCardNumbers.Length; i++)
        {
            ObscuredPrefs.SetInt(SaveKeyName + i, equipCardNumbers[i]);
        }
    }

    // 카드 장착하는 전체 카드꾸러미 초기화
    public void LoadEquipValues()
    {
        for (int i = 0; i < equipCardNumbers.Length; i++)
        {
            // A missing key defaults to i, so without a save the slots hold colors 0, 1, 2 and so
            // on in order.
            equipCardNumbers[i] = ObscuredPrefs.GetInt(SaveKeyName + i, i);
        }
    }

    // 장착하는 카드꾸러미 데이터 초기화
    public void LoadLevelValues()
    {
        for (int i = 0; i < colorContentsInfos.Length; i++)
        {
            colorContentsInfos[i].LoadLevelValue();
        }
    }

    // 장착카드 외의 드랍 리턴
    // 이외에도 사용
    public UnitCard GetCardByIndexNumber(int cardColorNumber,int cardSizeValue)
    {
        return colorContentsInfos[cardColorNumber].SameColorCardSizeArray[cardSizeValue];
    }

    // 장착카드 드랍 리턴
    public UnitCard GetEquipCardByIndexNumber(int cardColorNumber, int cardSizeValue)
    {
        // cardColorNumber is an equipped slot, mapped to a color entry first; if slot 1 holds 3,
        // this returns colorContentsInfos[3].SameColorCardSizeArray[cardSizeValue].
        return colorContentsInfos[equipCardNumbers[cardColorNumber]].SameColorCardSizeArray[cardSizeValue];
    }

    // 친화도 업그레이드(장착 카드의 인덱스 네임값)
    public void CardLevelUp(int ColorDBIndex)
    {
        SoundManager.GetInstance.upgradeSound.Play();
        colorContentsInfos[ColorDBIndex].Level++;
        colorContentsInfos[ColorDBIndex].SaveLevelValue();
    }
    // 친화도 업그레이드(장착 카드의 인덱스 네임값)
    public void CardLevelUp(int ColorDBIndex,int PlusValue)
    {
        // Unlike the single-step overload, no sound plays here, and PlusValue is added as given
        // before saving.
        colorContentsInfos[ColorDBIndex].Level += PlusValue;
        colorContentsInfos[ColorDBIndex].SaveLevelValue();
    }

    // 장착 중인 카드꾸러미에서 선택
    public int[] MakeDice()
    {
        // A new one-element array is made on each call, so exactly one random equipped color is
        // drawn and stored in the field.
        tmpArray = new int[1];
        for (int i = 0; i < tmpArray.Length; i++)
        {
            int ranValue = UnityEngine.Random.Range(0, equipCardNumbers.Length);
            tmpArray[i] = equipCardNumbers[ranValue];
        }
        return tmpArray;
    }
}
