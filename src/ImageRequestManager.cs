/*
 * Singleton, set in Awake, that ImageDynamicLoad calls to load sprites from Resources. Load builds
 * an ImageRequest, loads the sprite right away and marks it done, so callers get a finished
 * request from the same call; a missing asset leaves sprite null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageRequestManager : MonoBehaviour {
  public static ImageRequestManager instance;
  private Queue<ImageRequest> queue = new Queue<ImageRequest>();
  public int delay = 5;

  private int t = 0;

  void Awake() {
    instance = this;
  }

  void Update() {
    t++;
    int count = queue.Count / 8 + 1;
    if(t > delay) {
      for(int c = 0; c < count && queue.Count > 0; c++) {
        ImageRequest r = queue.Dequeue();
        r.sprite = Resources.Load<Sprite>(r.src);
        r.isDone = true;
        t = 0;
      }
    }
  }

  public ImageRequest Load(string src) {
    ImageRequest r = new ImageRequest();
    r.src = src;
    if(queue.Count == 0) {
      t = delay;
    }
    r.sprite = Resources.Load<Sprite>(r.src);
    r.isDone = true;
    return r;
  }
}
