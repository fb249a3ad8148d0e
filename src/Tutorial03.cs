/*
 * Runs a scripted tutorial as one coroutine. It hands the player cards, points a drag hint at a
 * target, and waits each step until the field or card slots reach a set state. Start launches the
 * script, and Update aborts it once the game state becomes NotGaming. OffTutorial ends both paths:
 * it stops the coroutine, unlocks card generation, starts the enemy nexus and both enemy
 * generators, and clears the tutorial-scene flag. TutorialModeOn makes that teardown run once.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial03 : MonoBehaviour
{
    public AINexus enemyNexus;
    public AIGeneratorBuild enemyGenerLeft;
    public AIGeneratorBuild enemyGenerRight;
    Coroutine tutorialCoroutine;
    bool TutorialModeOn;


    void Start()
    {
        OnTutorial();
    }

    void Update()
    {
        if (Singleton<GameManager>.GetInstance.gameState == GameState.NotGaming)
        {
            OffTutorial();
        }
    }
    IEnumerator Tuto03()
    {
        float PlayerBaseHP;

        // Skips one frame, so the first card is added after Start rather than during it.
        yield return null;
        AddUnitCard(CardCategory.Unit, ColorEnum.Blue, 1);
        yield return new WaitForSeconds(1f);
        // Gives the player nexus a large HP pool; a later step waits for this HP to drop.
        Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus.FullHP = 7777;
        Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus.HP = 7777;
        DragIconOn(CardCategory.Unit, 0, Vector3.back * 40f);
        // Units on both sides stay stopped until the blue unit card has left its slot, read as the
        // slot becoming empty.
        StopOnAll();

        while (!(CheckEmptySlot(CardCategory.Unit)))
        {
            yield return null;
        }
        DragIconOff();
        StopOffAll();

        // Waits for exactly two enemy units, then spawns one blue enemy at each generator and sets
        // every player unit's HP to 1.
        while (!(CheckEnemyCount(2)))
        {
            yield return null;
        }
        enemyGenerLeft.EnemyGen(Vector3.back * 4f, ColorEnum.Blue, 1);
        enemyGenerRight.EnemyGen(Vector3.back * 4f, ColorEnum.Blue, 1);
        SetAllPlayerHP(1);

        while (!(CheckPlayerAllDie()))
        {
            yield return null;
        }

        // Enemy units drop to 1 HP and the nexus HP is sampled; the next loop ends on any HP below
        // that sample.
        SetAllEnemyHP(1);
        PlayerBaseHP = Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus.HP;

        while (!(Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.Nexus.HP < PlayerBaseHP))
        {
            yield return null;
        }
        AddUnitCard(CardCategory.Skill, ColorEnum.Blue, 1);
        yield return new WaitForSeconds(0.5f);
        // The skill hint targets index 2 of the enemy list, so at least three enemy units must
        // exist at that moment.
        DragIconOn(CardCategory.Skill, 0, Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[2].myTrf.position);

        while (!(Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Skill].haveCardStack.Count == 0))
        {
            yield return null;
        }
        DragIconOff();
        AddUnitCard(CardCategory.Build, ColorEnum.Blue, 1);
        yield return new WaitForSeconds(0.5f);
        DragIconOn(CardCategory.Build, 0, Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[2].myTrf.position);

        while (!(Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Build].haveCardStack.Count == 0))
        {
            yield return null;
        }
        DragIconOff();

        // Refills the build slot with a blue card whenever it empties, until the enemy list holds
        // exactly two units.
        while (!(Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count == 2))
        {
            if (Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)CardCategory.Build].haveCardStack.Count == 0)
            {
                AddUnitCard(CardCategory.Build, ColorEnum.Blue, 1);
            }
            yield return null;
        }

        AddUnitCard(CardCategory.Skill, ColorEnum.Red, 1);
        yield return new WaitForSeconds(0.5f);
        // The final red skill card is aimed at the right enemy generator; once it is used, the
        // script ends through OffTutorial.
        DragIconOn(CardCategory.Skill, 0, enemyGenerRight.transform.position);

        while (!(CheckEmptySlot(CardCategory.Skill)))
        {
            yield return null;
        }
        DragIconOff();
        OffTutorial();
    }

    void OnTutorial()
    {
        TutorialModeOn = true;
        tutorialCoroutine = StartCoroutine(Tuto03());
    }

    void OffTutorial()
    {if (TutorialModeOn)
        {
            TutorialModeOn = false;
            // Stopping the coroutine ends the script at whatever step it is waiting on. Because of
            // the TutorialModeOn check, Update calling here every frame repeats nothing.
            StopCoroutine(tutorialCoroutine);
            Singleton<GameControllUIPanel>.GetInstance.GenCardUnlock();
            Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.Nexus.gameObject.GetComponent<AINexus>().GenStart();
            Singleton<GameManager>.GetInstance.isTutorialScene = false;
            DragIconOff();
            enemyGenerLeft.GenStartt();
            enemyGenerRight.GenStartt();
        }
    }

    void DragIconOn(CardCategory cardCategory, int index, Vector3 targetPosition)
    {
        // Reads the sprite and transform of the card at that index in the category's stack, so
        // that card must exist.
        Singleton<GameControllUIPanel>.GetInstance.tutorialPanel.SetTargetPosition(Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].haveCardStack[index].myImage.sprite, Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].haveCardStack[index].myTrf, targetPosition);
    }

    void DragIconOff()
    {
        Singleton<GameControllUIPanel>.GetInstance.tutorialPanel.OffTween();
    }

    public void StopOnAll()
    {
        Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.StopOnAll();
        Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.StopOnAll();
    }

    public void StopOffAll()
    {
        Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.StopOffAll();
        Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.StopOffAll();
    }

    public void SetAllEnemyHP(float HPValue)
    {
        for(int i=0; i< Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count;i++)
        {
            Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[i].HP = HPValue;
        }
    }

    public void SetAllPlayerHP(float HPValue)
    {
        for (int i = 0; i < Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count; i++)
        {
            Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[i].HP = HPValue;
        }
    }

    public bool CheckEnemyCount(int count)
    {
        if( Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count == count)
        {
            return true;
        }
        return false;
    }

    public bool CheckEnemyAllDie()
    {
        if (Singleton<FiledObjectManager>.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count == 0)
        {
            return true;
        }
        return false;
    }

    public bool CheckPlayerAllDie()
    {
        if (Singleton<FiledObjectManager>.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The script treats an empty stack as meaning the player has used the card.
    /// </summary>
    public bool CheckEmptySlot(CardCategory cardCategory)
    {
        if( Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].haveCardStack.Count == 0)
        {
            return true;
        }
        return false;
    }

    void AddUnitCard(CardCategory cardCategory, ColorEnum colorE, int size = 0)
    {
        // The category is cast to a slot index and the colour to its int value; every call in this
        // script passes size 1.
        Singleton<GameControllUIPanel>.GetInstance.unitCardSlots[(int)cardCategory].AddUnitCard((int)colorE, size, true);
    }
}
