/*
 * Holds one sprite load: source path, loaded sprite and a done flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageRequest {
  public string src;
  public bool isDone = false;
  public Sprite sprite;
}
