/*
 * Shows or hides a menu panel: the menu button toggles it, and any button in MenuButton hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu:MonoBehaviour
{
    public GameObject MenuGameObject;
    public Button[] MenuButton;

    void Start() {
        for(int i = 0;i < MenuButton.Length;i++) {
            // Copies i so each listener keeps its own index instead of the loop's final value.
            int index = i;
            MenuButton[i].onClick.AddListener(() => {
                OnClick(index);
            }
                );
        }
    }
    public void OnClick(int index) {
        MenuGameObject.SetActive(false);
    }
    public void OnMenuButton() {
        if(MenuGameObject.activeSelf) {
            MenuGameObject.SetActive(false);
        }
        else {
            MenuGameObject.SetActive(true);
        }
    }
}
