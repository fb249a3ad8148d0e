/*
 * Runs the second tutorial with the same pattern. It deals cards through AddUnitCard, waits on the
 * empty-slot and all-dead checks, and rigs unit HP so each fight ends the way the next step needs.
 * It covers unit cards, a batch of eight build cards, a larger build placed at a fixed spot, a
 * size-2 unit that must damage the enemy nexus, and a skill aimed at a player unit. OffTutorial
 * hands back to normal generation when the script ends or the game leaves the gaming state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial02 : MonoBehaviour
{
    public AINexus enemyNexus;

    Coroutine tutorialCoroutine;
    bool TutorialModeOn;
    void Start() { OnTutorial(); }
    void Update()
    {
        if (GameManager.GetInstance.gameState == GameState.NotGaming)
        {
            OffTutorial();
        }
    }

    IEnumerator Tuto02()
    {
        yield return null;


        // 타겟을 왼쪽 넥서스로 두고
        // 넥서스의 체력을 늘리고
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.FullHP = 7777;
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.HP = 7777;
        AddUnitCard(CardCategory.Unit, ColorEnum.Red);

        // 적을 바로 놓는다
        for (int i = 0; i < FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count; i++)
        {
            // Every enemy present at the start drops to 1 HP, so the first red unit wins its
            // fight.
            FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[i].HP = 1;
        }

        // Waits first for the card to be played, then for that unit to die, before the yellow card
        // is dealt.
        while (!CheckEmptySlot(CardCategory.Unit))
            yield return null;

        while (!CheckPlayerAllDie())
            yield return null;

        AddUnitCard(CardCategory.Unit, ColorEnum.Yellow);

        while (!CheckEmptySlot(CardCategory.Unit))
            yield return null;

        // Waits until exactly one enemy remains, then gives it 9999 HP so the yellow unit loses to
        // it.
        while (FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count != 1)
            yield return null;

        for (int i = 0; i < FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count; i++)
            FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[i].HP = 9999;

        while (!CheckPlayerAllDie())
            yield return null;

        // Eight yellow build cards are dealt 0.1 seconds apart, 0.8 seconds in all.
        for (int i = 0; i < 8; i++)
        {
            AddUnitCard(CardCategory.Build, ColorEnum.Yellow);
            yield return new WaitForSeconds(0.1f);
        }

        while (!CheckEmptySlot(CardCategory.Build))
            yield return null;

        // 적 1나와줌
        FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[0].HP = 1;

        AddUnitCard(CardCategory.Build, ColorEnum.Red, 2);

        yield return new WaitForSeconds(0.5f);

        // 핸드 올리되 잘 가리키는 손가락으로
        DragIconOn(CardCategory.Build, 0, Vector3.right * 8);

        while (!CheckEmptySlot(CardCategory.Build))
            yield return null;

        DragIconOff();
        // Index 2 must exist; that player unit is moved to the hinted point wherever the card was
        // dropped.
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[2].myTrf.position = Vector3.right * 8;

        // 유닛이 다 죽었으면
        while (!CheckEnemyAllDie())
            yield return null;

        AddUnitCard(CardCategory.Unit, ColorEnum.Blue, 2);

        // The loop below ends only once the enemy nexus HP falls strictly below this snapshot, for
        // example from 500 to 480.
        float prvHP = FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.Nexus.HP;

        while (FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.Nexus.HP >= prvHP)
            yield return null;

        FiledObjectManager
            .GetInstance.PlayerDestroyableUnitsInfo.StopOnAll();

        AddUnitCard(CardCategory.Skill, ColorEnum.Yellow, 1);

        yield return new WaitForSeconds(0.5f);

        // Needs at least four player units; the skill hint points at the one at index 3.
        DragIconOn(CardCategory.Skill, 0, FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[3].myTrf.position);

        while (!CheckEmptySlot(CardCategory.Skill))
            yield return null;

        FiledObjectManager
            .GetInstance.PlayerDestroyableUnitsInfo.StopOffAll();

        DragIconOff();

        OffTutorial();
    }

    void OnTutorial()
    {
        TutorialModeOn = true;
        tutorialCoroutine = StartCoroutine(Tuto02());
    }

    void OffTutorial()
    {
        if (TutorialModeOn)
        {
            TutorialModeOn = false;
            StopCoroutine(tutorialCoroutine);

            GameControllUIPanel.GetInstance.GenCardUnlock();

            FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.Nexus.GetComponent<AINexus>().GenStart();

            GameManager.GetInstance.isTutorialScene = false;

            DragIconOff();
        }
    }

    void DragIconOn(CardCategory cardCategory, int index, Vector3 targetPosition)
    {
        GameControllUIPanel.GetInstance.tutorialPanel.SetTargetPosition(
            GameControllUIPanel.GetInstance.unitCardSlots[(int)cardCategory].haveCardStack[index].myImage.sprite,
            GameControllUIPanel.GetInstance.unitCardSlots[(int)cardCategory].haveCardStack[index].myTrf,
            targetPosition);
    }

    void DragIconOff()
    {
        GameControllUIPanel.GetInstance.tutorialPanel.OffTween();
    }

    public bool CheckEnemyAllDie()
    {
        return (FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count == 0);
    }

    public bool CheckPlayerAllDie()
    {
        return (FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count == 0);
    }

    public bool CheckEmptySlot(CardCategory cardCategory)
    {
        return (GameControllUIPanel.GetInstance.unitCardSlots[(int)cardCategory].haveCardStack.Count == 0);
    }

    /// <summary>
    /// Wraps the slot's AddUnitCard overload that takes the color as an int, a size that defaults
    /// to 0, and true as its third argument.
    /// </summary>
    void AddUnitCard(CardCategory cardCategory, ColorEnum colorE, int size = 0)
    {
        GameControllUIPanel.GetInstance.unitCardSlots[(int)cardCategory].AddUnitCard((int)colorE, size, true);
    }
}
