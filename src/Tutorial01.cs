/*
 * Runs the first tutorial as one scripted coroutine on top of a live stage. Tuto01 deals single
 * cards into the unit, build and skill slots and points a drag hint from each card to a target. It
 * moves on only when a card stack empties or a side's unit list changes. Between steps it freezes
 * and releases each side, and sets unit HP to 9999 or 1 to decide who wins each fight. OffTutorial
 * ends the script when the coroutine finishes or when Update sees NotGaming, and hands the stage
 * back to normal generation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial01 : MonoBehaviour
{
    public AINexus enemyNexus;


    Coroutine tutorialCoroutine;
    /// <summary>
    /// Guards OffTutorial so its cleanup runs once, even though Update calls it on every NotGaming
    /// frame.
    /// </summary>
    bool TutorialModeOn;
    void Start() { OnTutorial(); }

    void Update()
    {
        if (GameManager.GetInstance.gameState == GameState.NotGaming)
        {
            OffTutorial();
        }
    }

    IEnumerator Tuto01()
    {
        // Waits one frame so the other scene objects have run their Start before the panel and
        // field singletons are used.
        yield return null;

        TutorialPanel _tutorialPanel = GameControllUIPanel.GetInstance.tutorialPanel;

        // 타겟을 왼쪽 넥서스로 두고
        // 넥서스의 체력을 늘리고
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.FullHP = 7777;
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.HP = 7777;

        // 하늘에서 적이 떨어진다. (0)
        enemyNexus.EnemyGen(enemyNexus.transform.position + Vector3.back * 16, ColorEnum.Blue, 0);

        // 등장할 ㅐ때까지 약간의 딜레이를 둔다
        yield return new WaitForSeconds(2);

        // 유년을 카드를 준다 (0)
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].AddUnitCard(ColorEnum.Red, SizeEnum.small);

        // 전체 멈춘다
        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOnAll();

        // 약간의 딜레이를 둔다
        yield return new WaitForSeconds(0.5f);

        // 해당 카드에서 왼쪽 넥서스로 화살표가 생긴다
        _tutorialPanel.SetTargetPosition(
            GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[0].myImage.sprite,
            GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[0].myTrf,
            FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.myTrf.position + Vector3.left * 8);

        // 유닛이 만들어졌다.
        while (FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count == 0)
            yield return null;

        // 그 동안 화살표 및 텍스트는 없어진다
        _tutorialPanel.OffTween();

        // The first player unit is made near-unkillable before the enemies are released, so it
        // wins this fight.
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[0].HP = 9999;

        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOffAll();

        // 커진 유닛이 몽롱을 퇴치해준다.
        while (FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count > 0)
            yield return null;

        // Dropped to 1 HP so the enemy spawned next kills it; the script then waits for the player
        // list to empty.
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[0].HP = 1;

        enemyNexus.EnemyGen(enemyNexus.transform.position + Vector3.back * 16, ColorEnum.Blue, 1);

        // 넥서스의 체력이 닳지 않습니다.
        while (FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count > 0)
            yield return null;

        // Enemies stay frozen while the next three cards are dealt and explained.
        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOnAll();

        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].AddUnitCard(ColorEnum.Red, SizeEnum.small);
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].AddUnitCard(ColorEnum.Yellow, SizeEnum.small);
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].AddUnitCard(ColorEnum.Red, SizeEnum.small);

        // Only the middle card at index 1 stays usable, so the player must drag the yellow card
        // first.
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[0].isLock = true;
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[2].isLock = true;

        yield return new WaitForSeconds(0.5f);

        // Blocks until the player closes the explanation panel, which clears isExplainPanelOn.
        _tutorialPanel.ExplainPanelOn();
        while (_tutorialPanel.isExplainPanelOn) yield return null;

        _tutorialPanel.SetTargetPosition(
            GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[1].myImage.sprite,
            GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[1].myTrf,
            FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.myTrf.position + Vector3.left * 8);

        while (FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count == 0) yield return null;

        _tutorialPanel.OffTween();

        // The new unit is frozen at once and set to 1 HP, so the next card can be shown without a
        // fight starting.
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.StopOnAll();

        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[0].HP = 1;

        // Unlocking index 0 frees the next red card; the loop below then waits until the unit slot
        // holds no cards at all.
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack[0].isLock = false;
        yield return new WaitForSeconds(0.5f);

        DragIconOn(CardCategory.Unit, 0, FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.myTrf.position + Vector3.left * 8);

        while (GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Unit].haveCardStack.Count > 0) yield return null;

        // Index 1 needs at least two player units by now; that unit gets 9999 HP before both sides
        // are released.
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[1].HP = 9999;

        FiledObjectManager
            .GetInstance.PlayerDestroyableUnitsInfo.StopOffAll();
        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOffAll();

        DragIconOff();

        while (FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count > 0)
            yield return null;

        // Every surviving player unit drops to 1 HP, so the enemy spawned next clears the field
        // before the build card is dealt.
        for (int i = 0; i < FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count; i++)
        {
            FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[i].HP = 1;
        }

        enemyNexus.EnemyGen(enemyNexus.transform.position + Vector3.back * 16, ColorEnum.Blue, 0);

        while (FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count > 0)
            yield return null;

        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOnAll();

        // A build card now takes the place of the unit card, aimed at the same point 8 units left
        // of the player nexus.
        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Build].AddUnitCard(ColorEnum.Red, SizeEnum.small);

        yield return new WaitForSeconds(0.5f);

        DragIconOn(CardCategory.Build, 0, FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.Nexus.myTrf.position + Vector3.left * 8);

        while (GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Build].haveCardStack.Count > 0) yield return null;

        FiledObjectManager
            .GetInstance.PlayerDestroyableUnitsInfo.StopOffAll();
        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOffAll();

        DragIconOff();

        // The first player unit must carry an AICannon, or GetComponent returns null and this line
        // throws; it switches to tutorial mode and gets 9999 HP.
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[0].GetComponent<AICannon>().TutoModeOn();
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[0].HP = 9999;

        while (FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count > 0) yield return null;
        FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList[0].HP = 1;

        // This enemy spawns 48 units back, three times the earlier distance of 16.
        enemyNexus.EnemyGen(enemyNexus.transform.position + Vector3.back * 48, ColorEnum.Blue, 2);

        while (FiledObjectManager.GetInstance.PlayerDestroyableUnitsInfo.DestroyableUnitList.Count > 0) yield return null;

        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOnAll();

        GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Skill].AddUnitCard(ColorEnum.Red, SizeEnum.small);

        yield return new WaitForSeconds(0.5f);

        // Index 0 needs at least one live enemy; it was frozen just before, so the hint points at
        // where it stands.
        DragIconOn(CardCategory.Skill, 0, FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList[0].myTrf.position);

        while (GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Skill].haveCardStack.Count > 0)
            yield return null;

        FiledObjectManager
            .GetInstance.EnemyDestroyableUnitsInfo.StopOffAll();

        DragIconOff();

        // While any enemy lives, an empty skill slot gets a fresh red skill card each frame, so
        // the player can keep casting until the field is clear.
        while (FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.DestroyableUnitList.Count > 0)
        {
            if (GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Skill].haveCardStack.Count == 0)
            {
                GameControllUIPanel.GetInstance.unitCardSlots[(int)CardCategory.Skill].AddUnitCard(ColorEnum.Red, SizeEnum.small);
            }
            yield return null;
        }

        // Normal end of the script; the same cleanup runs early if the game leaves the gaming
        // state.
        OffTutorial();
    }

    void OnTutorial()
    {
        TutorialModeOn = true;
        tutorialCoroutine = StartCoroutine(Tuto01());
    }

    void OffTutorial()
    {
        if (TutorialModeOn)
        {
            TutorialModeOn = false;
            // Stopped first, so no later step of Tuto01 runs after control is handed back below.
            StopCoroutine(tutorialCoroutine);

            // Unlocks card generation, starts enemy nexus generation and clears isTutorialScene,
            // so the stage carries on as a normal match.
            GameControllUIPanel.GetInstance.GenCardUnlock();

            FiledObjectManager.GetInstance.EnemyDestroyableUnitsInfo.Nexus.GetComponent<AINexus>().GenStart();

            GameManager.GetInstance.isTutorialScene = false;

            DragIconOff();
        }
    }

    /// <summary>
    /// Points the tutorial panel's drag hint from the card at the given slot index to a world
    /// position; that index must exist in haveCardStack.
    /// </summary>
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

    /// <summary>
    /// True when the enemy side has no units left in its list; the other two checks test the player
    /// list and a slot's card stack the same way.
    /// </summary>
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
}
