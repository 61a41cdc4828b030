/*
 * Swaps an Image's sprite for the asset at "Dynamic/" plus the sprite name from Resources while
 * the Image is near its ScrollRect viewport, or always with fixedPos; with neither, nothing loads.
 * A placeholder shows until the request is done, and leaving the viewport restores the placeholder
 * and drops the request. Each own write to img.sprite also sets lastSprite, so reload runs only
 * for sprites set from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageDynamicLoad : MonoBehaviour {
  public static Sprite loadingSprite = null;
  private static float lastFreeTime = 0f;
  private static float freeDelay = 10f;

  public bool fixedPos = false;
  private string src = null;
  private ImageRequest loading = null;
  private RectTransform r = null;
  private Sprite lastSprite = null;
  private bool _loaded = false;

  void OnEnable() {
    if(loadingSprite == null) {
      loadingSprite = Resources.Load<Sprite>("loading");
    }
    Image img = GetComponent<Image>();
    ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
    if(scrollRect != null) {
      r = scrollRect.viewport;
    }
    if(lastSprite != img.sprite) {
      reload();
      lastSprite = img.sprite;
    }
  }

  public void reload() {
    Image img = GetComponent<Image>();
    if(img.sprite != null)
      src = "Dynamic/" + img.sprite.name;
    loading = null;
    _loaded = false;
  }

  public bool loaded() {
    return loading != null && loading.isDone;
  }

  void Update() {
    Image img = GetComponent<Image>();
    if(lastSprite != img.sprite) {
      reload();
      lastSprite = img.sprite;
    }
    RectTransform t = GetComponent<RectTransform>();
    // Viewport rect grown by half the item's size on each side; e.g. a viewport spanning x
    // -200..200 and a 100-wide item give -250..250, tested against the item's pivot.
    Rect viewRect = new Rect();
    if(r != null) {
      viewRect = r.rect;
      viewRect.width += t.rect.width;
      viewRect.height += t.rect.height;
      viewRect.center -= t.rect.size * 0.5f;
    }
    if(fixedPos || r != null && viewRect.Contains(r.InverseTransformPoint(t.position))) {
      if(loading == null) {
        loading = ImageRequestManager.instance.Load(src);
        img.sprite = loadingSprite;
        lastSprite = img.sprite;
        _loaded = false;
      }
    }else {
      if(loading != null && loading.isDone) {
        img.sprite = loadingSprite;
        lastSprite = img.sprite;
        // The static lastFreeTime throttles the unload across all instances to once per freeDelay
        // seconds of unscaled time.
        if(Time.unscaledTime - lastFreeTime > freeDelay) {
          Resources.UnloadUnusedAssets();
          lastFreeTime = Time.unscaledTime;
        }
        loading = null;
      }
    }
    if(loading != null && loading.isDone) {
      if(loading.sprite != null) {
        img.sprite = loading.sprite;
        lastSprite = img.sprite;
      }
      _loaded = true;
    }
  }
}
