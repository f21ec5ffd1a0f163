// Stand-in for UnityEngine.UI's graphics (Graphic, Image, RawImage, Text, Shadow, Outline) and
// the AspectRatioFitter. Nothing is drawn: they keep what the game sets and give it back;
// CrossFadeAlpha moves the CanvasRenderer's alpha over time and the fitter really sizes its rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        float fadeFrom, fadeTo, fadeLength, fadeTime = -1;
        bool fadeUnscaled;

        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fadeFrom = canvasRenderer.GetAlpha();
            fadeTo = alpha;
            fadeLength = duration;
            fadeUnscaled = ignoreTimeScale;
            fadeTime = 0;
            if (duration <= 0 || !gameObject.activeInHierarchy) Fade(0);
        }

        void Fade(float dt)
        {
            fadeTime += dt;
            float t = fadeLength <= 0 ? 1 : Mathf.Clamp01(fadeTime / fadeLength);
            canvasRenderer.SetAlpha(Mathf.Lerp(fadeFrom, fadeTo, t));
            if (t >= 1) fadeTime = -1;
        }

        internal override void EngineUpdate()
        {
            if (fadeTime >= 0) Fade(fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
    }

    public class Outline : Shadow { }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode;
        public float aspectRatio = 1;

        internal override void EngineUpdate()
        {
            var rt = (RectTransform)transform;
            if (!enabled || aspectRatio <= 0) return;
            // Only the two modes that drive one side from the other act here; FitInParent and
            // EnvelopeParent leave the rect as it is, whereas Unity sizes it against the parent.
            if (aspectMode == AspectMode.WidthControlsHeight) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rt.rect.width / aspectRatio);
            else if (aspectMode == AspectMode.HeightControlsWidth) rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.height * aspectRatio);
        }
    }
}
