using System;
using UnityEngine;
using UnityEngine.UI;

namespace ScutUnity
{
    /// <summary>
    /// A grid of cells copied from TemplateCell (which then hides), one for each button sprite; a tap
    /// on cell i runs the OnClickButtons action with i. The cells are made on first use.
    /// </summary>
    public class GridSystem : MonoBehaviour
    {
        public EndGameCell TemplateCell;
        public Sprite TemplateSprite;
        EndGameCell[] cells;
        Action<int> onClick;

        protected EndGameCell[] cellArray
        {
            get
            {
                // The scene loader hands a null array field an empty one.
                if (cells == null || cells.Length == 0)
                {
                    cells = new EndGameCell[getButtonSpriteLength()];
                    for (int i = 0; i < cells.Length; i++)
                    {
                        int x = i;
                        cells[i] = Instantiate(TemplateCell);
                        cells[i].transform.SetParent(TemplateCell.transform.parent);
                        cells[i].button.onClick.AddListener(() => onClick?.Invoke(x));
                        setButtonSprite(i, getButtonSprite(i, TemplateSprite));
                    }
                    TemplateCell.gameObject.SetActive(false);
                }
                return cells;
            }
        }

        protected void Start()
        {
            _ = cellArray;
        }

        public void OnClickButtons(Action<int> action)
        {
            onClick = action;
        }

        public virtual Sprite getButtonSprite(int index, Sprite defaultSprite = null)
        {
            return defaultSprite;
        }

        public virtual void setButtonSprite(int index, Sprite sprite)
        {
            Image image = cells[index].GetComponent<Image>();
            if (image != null) image.sprite = sprite;
        }

        public virtual int getButtonSpriteLength()
        {
            return 4;
        }
    }
}
