/*
 * The visual for one orientation of a tile object. Its renderers are collected on first use, and
 * when loadSprite is set each sprite is swapped for an image request named after it and cleared
 * until loaded. Update puts loaded sprites back and tracks whether any are still pending. The
 * other methods apply sorting, hit tests, tint, alpha, overlay colour, border and material to
 * those renderers. Renderers marked with TileObjectSprite can opt out of order or material
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileObjectRotation : MonoBehaviour {
    /// <summary>
    /// Each layer index reserves this many sorting slots. E.g. offset 100 and layer 5 give orders
    /// 115, 116 and 117.
    /// </summary>
    private static int maxSprites = 3;
    public SpriteRenderer[] colorSprites;
    private List<Renderer> renderers;
    public bool loadSprite = true;

    private bool isLoaded = true;
    private ImageRequest[] loadings;

    void Update() {
        // isLoaded is recomputed each frame, and stays false while any request is unfinished.
        isLoaded = true;
        if(loadings != null) for(int i=0; i<loadings.Length; i++) {
            if(loadings[i] != null) {
                if(loadings[i].isDone) (renderers[i] as SpriteRenderer).sprite = loadings[i].sprite;
                else isLoaded = false;
            }
        }
    }

    public void hide() {
        gameObject.SetActive(false);
    }

    public void show() {
        gameObject.SetActive(true);
    }

    public List<Renderer> getSprites() {
        if(renderers == null) {
            renderers = new List<Renderer>();
            // Includes inactive children; loadings has the same length and indexes, with null
            // where nothing loads.
            renderers.AddRange(GetComponentsInChildren<Renderer>(true));
            loadings = new ImageRequest[renderers.Count];
            if(loadSprite) {
                for(int i=0; i<renderers.Count; i++) {
                    if(renderers[i] is SpriteRenderer && (renderers[i] as SpriteRenderer).sprite != null) {
                        loadings[i] = ImageRequestManager.instance.Load("Dynamic/"+(renderers[i] as SpriteRenderer).sprite.name);
                        (renderers[i] as SpriteRenderer).sprite = null;
                    }
                }
                // Marked unloaded until the next Update confirms that every request is done.
                isLoaded = false;
            }
        }
        return renderers;
    }

    public void setLayer(int baseLayer, int layerOffset, int layer) {
        List<Renderer> rs = getSprites();
        int total = 0;
        foreach(Renderer r in rs) {
            TileObjectSprite t = r.GetComponent<TileObjectSprite>();
            // Only unlocked renderers use slots, so the counter skips locked ones.
            if(t == null || !t.lockOrder) {
                r.sortingLayerID = baseLayer;
                r.sortingOrder = layerOffset + layer*maxSprites + (total++);
            }
        }
    }

    public bool pointInside(Vector2 p) {
        List<Renderer> rs = getSprites();
        foreach(Renderer r in rs) {
            if(r is SpriteRenderer) {
                SpriteRenderer s = (SpriteRenderer)r;
                Sprite sprite = s.sprite;
                // p is mapped to 0..1 within the sprite's world bounds, and an axis is flipped
                // when its scale is not positive. The texture alpha at that spot must exceed 0.1
                // to count as a hit.
                Vector2 pos = (p-(Vector2)s.bounds.min);
                float x = s.transform.lossyScale.x > 0 ? pos.x/s.bounds.size.x : 1-pos.x/s.bounds.size.x;
                float y = s.transform.lossyScale.y > 0 ? pos.y/s.bounds.size.y : 1-pos.y/s.bounds.size.y;
                if(x < 0 || x > 1 || y < 0 || y > 1) continue;
                float xx = x*sprite.texture.width;
                float yy = y*sprite.texture.height;
                try {
                    if(sprite.texture.GetPixel((int)xx, (int)yy).a > 0.1f) return true;
                } catch(UnityException) {
                    continue;
                }
            }
        }
        return false;
    }

    public void setAlpha(float a) {
        List<Renderer> rs = getSprites();
        foreach(Renderer r in rs) {
            if(r is SpriteRenderer) {
                Color color = (r as SpriteRenderer).color;
                color.a = a;
                (r as SpriteRenderer).color = color;
            }
        }
    }

	public void setColor(Color c) {
		// If colorSprites is set, only those are tinted; otherwise every sprite is.
		if(colorSprites.Length > 0) {
			foreach(Renderer r in colorSprites) {
            	if(r is SpriteRenderer) (r as SpriteRenderer).color = c;
        	}
		} else {
			List<Renderer> rs = getSprites();
        	foreach(Renderer r in rs) {
            	if(r is SpriteRenderer) (r as SpriteRenderer).color = c;
        	}
		}
	}

	public void setOverColor(Color c) {
        List<Renderer> rs = getSprites();
        foreach(Renderer r in rs) {
            if(r is SpriteRenderer) {
                TileObjectSprite t = r.GetComponent<TileObjectSprite>();
                // Reading r.material gives the renderer its own material copy; sprites with
                // lockMaterial keep theirs.
                if(t == null || !t.lockMaterial) r.material.SetColor("_OverColor", c);
            }
        }
	}

	public void setBorder(float size) {
        List<Renderer> rs = getSprites();
        foreach(Renderer r in rs) {
            if(r is SpriteRenderer) {
                TileObjectSprite t = r.GetComponent<TileObjectSprite>();
                if(t == null || !t.lockMaterial) r.material.SetFloat("_BorderSize", size);
            }
        }
	}

    public void setMaterial(Material m) {
        if(m == null) return;
        List<Renderer> rs = getSprites();
        foreach(Renderer r in rs) {
            if(r is SpriteRenderer) {
                TileObjectSprite t = r.GetComponent<TileObjectSprite>();
                if(t == null || !t.lockMaterial) r.material = m;
            }
        }
    }

    public bool loaded() {
        // An inactive rotation counts as loaded so hidden orientations don't block the object's
        // loaded check.
        return isLoaded || !gameObject.activeSelf;
    }
}
