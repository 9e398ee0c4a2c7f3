/*
 * Fills a bar to Value, taken as a 0 to 1 fraction, by widening a left-anchored mask to that share
 * of its own width, eased by SmoothDamp over about a quarter second.
 */
using UnityEngine;
using UnityEngine.UI;

public class Progressbar : MonoBehaviour
{
    public RectTransform m_mask;
    public float Value { get; set; }
    public Text m_text;

    public string Status
    {
        get
        {
            return m_text.text;
        }
        set
        {
            m_text.text = value;
        }
    }

    float m_valueAnim;
    float m_valueAnimVel;

    void Start()
    {
        Update();
    }

    void Update()
    {

        m_valueAnim = Mathf.SmoothDamp(m_valueAnim, Value, ref m_valueAnimVel, 0.25f);

        var myRect = ((RectTransform)transform).rect;

        // The mask's child keeps the full bar width, so its content is clipped, not squeezed. For
        // example, a width of 400 and a Value of 0.5 give a 200-wide mask over a 400-wide child.
        m_mask.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, myRect.width * m_valueAnim);
        ((RectTransform)m_mask.GetChild(0).transform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, myRect.width);



    }
}
