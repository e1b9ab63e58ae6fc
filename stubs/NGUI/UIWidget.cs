// Stands in for NGUI's widgets (UIWidget, UILabel, UISprite, UI2DSprite): they keep colour, size, text and sprite names; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
    public float alpha { get => color.a; set => color.a = value; }
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}
