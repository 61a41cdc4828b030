/*
 * Captures the whole screen into screenshot.png under the persistent data path when share starts
 * the capture coroutine. The coroutine waits for the end of the frame, copies the screen into a
 * temporary texture, encodes it as PNG, frees the texture and writes the bytes, replacing any
 * earlier file through FileMode.Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScreenShotSystem : MonoBehaviour
{



    public ScreenShotOption[] options;
    private bool mode;
    private System.IO.FileStream f;

    int i = -1;
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator TakeScreenshot()
    {


        // ReadPixels needs the frame fully rendered; reading earlier could capture an incomplete
        // image.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;
        var height = Screen.height;
        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();



        // Encode texture into PNG
        var bytes = tex.EncodeToPNG();
        // The texture is destroyed right after encoding because its native memory is not released
        // by garbage collection alone.
        Destroy(tex);

        f = new System.IO.FileStream(System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png"), System.IO.FileMode.Create);
        f.Write(bytes, 0, bytes.Length);
        f.Close();




    }

    void share()
    {

        StartCoroutine(TakeScreenshot());

        

        
    }
}


[Serializable]
public class ScreenShotOption
{

    public string name;
    public int width;
    public int height;
}
