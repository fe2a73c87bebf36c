using UnityEngine;
using PlatformLayer;


// Lets us scale a single UI group I think, whereas SystemSafeArea lets us scale an entire canvas.
// In tandem with Canvas Scaler, we can ask for a canvas size and the tide just flows to push things
// away from screen edges.
public class PLUI_SystemSafeArea_UIScaler : MonoBehaviour
{
  private RectTransform m_cTransformToScale;
  /// <summary>
  /// Starting at 1 means a ratio of 1 at Start writes nothing and leaves the authored scale.
  /// </summary>
  private float m_fLastSystemScale = 1;


  void Start()
  {    
    // Needs a RectTransform on the same object, or the first update throws.
    m_cTransformToScale = GetComponent<RectTransform>();
    UpdateRectTransformFromSystemScaleRatio();
  }

  void Update()
  {
    UpdateRectTransformFromSystemScaleRatio();
  }

  void UpdateRectTransformFromSystemScaleRatio()
  {
    float fNewSystemScale = PLManager.Get().GetSystemUISafeAreaRatio();

    if(m_fLastSystemScale != fNewSystemScale)
    {
      // Uniform scale including z. It is only written on a change, so other edits to localScale
      // persist until the ratio changes.
      m_cTransformToScale.localScale = Vector3.one * fNewSystemScale;
    }

    m_fLastSystemScale = fNewSystemScale;
  }
}
