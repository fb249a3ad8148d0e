/*
 * Counts a saved stack up toward five and makes the green card of one category usable once the
 * count reaches five. After each step it refreshes two "n/5" labels, one for the upgrade panel and
 * one for the store panel. If the green card is already usable, it dims the button and stops it
 * taking clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonADStack : MonoBehaviour
{
    string StackText = "/5";
    public CardCategory myCardCategory;
    public IntSaver myIntSaver;
    public Text UpgradePanelStackText;
    public Text StorePanelStackText;
    public Image fadeImage;

    void Start()
    {
        SetStackText();
    }

    public void StackUp()
    {
        myIntSaver.PlusValue(1);
        if (myIntSaver.GetValue() >= 5) Singleton<GameControllUIPanel>.GetInstance.SetUsableCard(myCardCategory, ColorEnum.Green);
        SetStackText();
    }

    public void SetStackText()
    {
        if(Singleton<GameControllUIPanel>.GetInstance.GetIsUsableCard(myCardCategory, ColorEnum.Green))
        {
            DisableButton();
        }

        // With a saved count of 3 both labels read "3/5".
        UpgradePanelStackText.text = myIntSaver.GetValue() + StackText;
        StorePanelStackText.text = myIntSaver.GetValue() + StackText;
    }

    public void DisableButton()
    {
        Color tempC = fadeImage.color;
        tempC.a = 0.8f;
        fadeImage.color = tempC;
        // Turning off raycasts stops this button from receiving further clicks.
        GetComponent<Image>().raycastTarget = false;
    }
}
