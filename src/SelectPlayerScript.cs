/*
 * Lets the player pick a sex, a class and a name, then starts the game. Awake finds the child
 * buttons by name, keys each sex and class value to its button and wires clicks to ChangeSex and
 * ChangeClass. Each change enlarges the chosen button, resets its rival and reloads the portrait
 * from both stored choices. StartGame hands name, sex and class to UserData.StartGame, then loads
 * the next scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectPlayerScript : MonoBehaviour
{
    private Dictionary<Sex, Button> SexDict = new Dictionary<Sex, Button>();
    private Dictionary<Class, Button> ClassDict = new Dictionary<Class, Button>();
    private Image PlayerImage;
    private TMP_InputField NameField;
    private Sex Sex;
    private Class Class;


    private void Awake()
    {
        SexDict.Add(Sex.Male, transform.Find("MaleBtn").GetComponent<Button>());
        SexDict.Add(Sex.Female, transform.Find("FemaleBtn").GetComponent<Button>());
        ClassDict.Add(Class.Knight, transform.Find("KnightBtn").GetComponent<Button>());
        ClassDict.Add(Class.Mage, transform.Find("MageBtn").GetComponent<Button>());

        // The portrait is the first child of the object named "Image", not that object itself.
        PlayerImage = transform.Find("Image").GetChild(0).GetComponent<Image>();

        SexDict[Sex.Male].onClick.AddListener(() => ChangeSex(Sex.Male));
        SexDict[Sex.Female].onClick.AddListener(() => ChangeSex(Sex.Female));

        ClassDict[Class.Knight].onClick.AddListener(() => ChangeClass(Class.Knight));
        ClassDict[Class.Mage].onClick.AddListener(() => ChangeClass(Class.Mage));

        NameField = transform.Find("InputField").GetComponent<TMP_InputField>();


        transform.Find("Close").GetComponent<Button>().onClick.AddListener(Close);
        transform.Find("StartGame").GetComponent<Button>().onClick.AddListener(StartGame);
    }

    private void Start()
    {
        // Sets both choices before any click, so one button in each pair is highlighted and a
        // portrait is shown; ChangeClass then reloads the portrait with both values set.
        ChangeSex(Sex.Male);
        ChangeClass(Class.Knight);
    }

    public void Show()
    {
        transform.gameObject.SetActive(true);

    }

    public void Close() 
    {
        transform.gameObject.SetActive(false);
    }

    private void ChangeSex(Sex sex)
    {
        foreach (var btn in SexDict)
        {
            // The chosen button is drawn at 1.2 times its size in x and y, and every other button
            // in the pair goes back to 1.
            if (btn.Key == sex)
                btn.Value.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1f);
            else
                btn.Value.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        this.Sex = sex;
        SelectImage();
    }
    private void ChangeClass(Class selectClass)
    {
        foreach (var btn in ClassDict)
        {
            if (btn.Key == selectClass)
                btn.Value.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1f);
            else
                btn.Value.GetComponent<RectTransform>().localScale = Vector3.one;
        }
        this.Class = selectClass;
        SelectImage();
    }

    private void SelectImage()
    {
        string imageName = "";

        // Maps the pair to a sprite name. For example, Female and Mage give "MageF", which is
        // loaded from Images/Units/Human/MageF.
        if (Sex == Sex.Male && Class == Class.Knight)
            imageName = "Knight";
        else if (Sex == Sex.Male && Class == Class.Mage)
            imageName = "Mage";
        else if (Sex == Sex.Female && Class == Class.Knight)
            imageName = "KnightF";
        else if (Sex == Sex.Female && Class == Class.Mage)
            imageName = "MageF";
        
        PlayerImage.sprite = Resources.Load<Sprite>("Images/Units/Human/" + imageName);
    }

    private void StartGame()
    {
        string PlayerName = NameField.text;
        // With an empty or null name the click does nothing and the panel stays open.
        if (string.IsNullOrEmpty(PlayerName))
            return;

        // Создаём пользователя
        UserData.StartGame(PlayerName, Sex, Class);


        // Loads the scene at build index 1.
        SceneManager.LoadScene(1);

    }

}
