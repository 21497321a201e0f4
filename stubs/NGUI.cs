// Stand-in for NGUI (Next-Gen UI): the widgets, grid, wrap content and event listener the game calls.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1;
}

public class UILabel : UIWidget
{
    public string text;
    public Color color;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

public class UIButton : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200;

    // Lays the active children out top to bottom in child order.
    public void Reposition()
    {
        // Only cellHeight counts here, unlike NGUI's UIGrid, which also honours cellWidth,
        // arrangement and sorting.
        int tIndex = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform tChild = transform.GetChild(i);
            if (tChild.gameObject.activeSelf)
            {
                tChild.localPosition = new Vector3(0, -tIndex * cellHeight, 0);
                tIndex++;
            }
        }
    }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public OnInitializeItem onInitializeItem;
    public int minIndex = 0;
    public int maxIndex = 0;

    // Each child shows the item of its own place; places outside minIndex..maxIndex are hidden.
    void OnEnable()
    {
        if (null == onInitializeItem)
        {
            return;
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject tChild = transform.GetChild(i).gameObject;
            // No children are reused as anything scrolls, and equal minIndex and maxIndex still
            // cull, unlike NGUI, where equal bounds mean no limit.
            int tRealIndex = i;
            if (tRealIndex < minIndex || tRealIndex > maxIndex)
            {
                tChild.SetActive(false);
            }
            else
            {
                tChild.SetActive(true);
                onInitializeItem(tChild, i, tRealIndex);
            }
        }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener tListener = go.GetComponent<UIEventListener>();
        if (null == tListener)
        {
            tListener = go.AddComponent<UIEventListener>();
        }
        return tListener;
    }

    void OnClick()
    {
        if (null != onClick)
        {
            onClick(gameObject);
        }
    }
}
