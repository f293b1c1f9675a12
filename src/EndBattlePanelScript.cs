/*
 * Panel shown when the battle ends. SetEnd stores the result in UserData, shows the panel and
 * picks a win or lose sprite, and its two buttons load scenes by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndBattlePanelScript : MonoBehaviour
{
    private Image ResultImage;
    private Button EndButton;
    private Button RestartButton;
    
    private void Awake()
    {
        ResultImage = transform.Find("ResultImage").GetComponent<Image>();
        EndButton = transform.Find("EndButton").GetComponent<Button>();
        RestartButton = transform.Find("RestartButton").GetComponent<Button>();
        
        EndButton.onClick.AddListener(EndBattle);
        RestartButton.onClick.AddListener(RestartBattle);
    }

    private void EndBattle() {
        // Loads the scene at build index 1; RestartBattle loads index 2.
        SceneManager.LoadScene(1);
    }
    
    private void RestartBattle() {
        SceneManager.LoadScene(2);
    }

    public void SetEnd(Battle.BattleEndResult battleEndResult)
    {
        // The result is stored before the switch, so it is kept even when the switch throws.
        UserData.BattleResult = battleEndResult;
        
        gameObject.SetActive(true);
        
        // Only WinLeft shows the win sprite. WinRight and Draw both show the lose sprite, and any
        // other value throws.
        switch (battleEndResult) {
            case Battle.BattleEndResult.WinLeft: {
                ResultImage.sprite = Images.GetSprite("Icon/WinText");
                break;
            }
            case Battle.BattleEndResult.WinRight:
            case Battle.BattleEndResult.Draw: {
                ResultImage.sprite = Images.GetSprite("Icon/LoseText");
                break;
            }
            default:
                throw new System.Exception("Варианты результата боя не определены");
        }
    }
}
