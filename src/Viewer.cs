using UnityEngine;
using UnityEngine.UI;

public class Viewer : MonoBehaviour
{
    public Button Close;
    public Image image;
    // Start is called before the first frame update
    void Start()
    {
        // Start runs once, so reopening the panel never adds a second listener.
        Close.onClick.AddListener(() => {
            this.gameObject.SetActive(false);
        });
    }

    public void setImage(Sprite sprite)
    {
        image.sprite = sprite;
    }
}
