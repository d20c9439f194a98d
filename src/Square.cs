/*
 * Captures the rendered screen into a texture and assigns it to the materials of Earth and Frame.
 * Alongside it go shader properties holding the world corners of the Card_Track card and the main
 * camera's view-projection matrix. Start computes the corners once; Btn_Color pushes the corners
 * and matrix, then a coroutine captures at end of frame. RemoveTexture swaps in Te_Tran but leaves
 * the last capture alive until the next capture replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Square : MonoBehaviour
{
    Vector3 TopLeft_Pl_W;
    Vector3 BottomLeft_Pl_W;
    Vector3 TopRight_Pl_W;
    Vector3 BottomRight_Pl_W;
    public GameObject Card_Track;
    Vector3 Center_Card;
    float Half_W;
    float Half_H;
    public GameObject Earth;
    public GameObject Frame;
    public Texture Te_Tran;
    public Boolean BLrenderIntoTexture = false;
    // The last capture, freed when the next one replaces it.
    Texture2D Tex_Captured;

    // Start is called before the first frame update
    void Start()
    {
        Center_Card = Card_Track.transform.position;
        // Half extents of the card in world units: mesh size times local scale, halved. A 10-unit
        // plane at scale 0.5 gives 2.5. Width uses the mesh x extent with the x scale; height uses
        // the mesh z extent with the z scale.
        Half_W = Card_Track.GetComponent<MeshFilter>().mesh.bounds.size.x * Card_Track.transform.localScale.x * 0.5f;
        Half_H = Card_Track.GetComponent<MeshFilter>().mesh.bounds.size.z * Card_Track.transform.localScale.z * 0.5f;
        // 顶点P0,Pl,P2,P3
        TopLeft_Pl_W = Center_Card + new Vector3(-Half_W, 0, Half_H);
        BottomLeft_Pl_W = Center_Card + new Vector3(-Half_W, 0, -Half_H);
        TopRight_Pl_W = Center_Card + new Vector3(Half_W, 0, Half_H);
        BottomRight_Pl_W = Center_Card + new Vector3(Half_W, 0, -Half_H);
        Debug.Log(SystemInfo.graphicsDeviceType);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Btn_Color()
    {
        // Shader data is set before the capture, which happens later in this same frame.
        Get_Position();
        StartCoroutine(ScreenShot());
    }

    public void Get_Position()
    {
        // Corners are passed with w = 1 so they act as points; Renderer.material gives each
        // renderer its own material instance.
        Earth.GetComponent<Renderer>().material.SetVector("_Uvpoint1", new Vector4(TopLeft_Pl_W.x, TopLeft_Pl_W.y, TopLeft_Pl_W.z, 1));
        Earth.GetComponent<Renderer>().material.SetVector("_Uvpoint2", new Vector4(BottomLeft_Pl_W.x, BottomLeft_Pl_W.y, BottomLeft_Pl_W.z, 1));
        Earth.GetComponent<Renderer>().material.SetVector("_Uvpoint3", new Vector4(TopRight_Pl_W.x, TopRight_Pl_W.y, TopRight_Pl_W.z, 1));
        Earth.GetComponent<Renderer>().material.SetVector("_Uvpoint4", new Vector4(BottomRight_Pl_W.x, BottomRight_Pl_W.y, BottomRight_Pl_W.z, 1));

        Frame.GetComponent<Renderer>().material.SetVector("_Uvpoint1", new Vector4(TopLeft_Pl_W.x, TopLeft_Pl_W.y, TopLeft_Pl_W.z, 1));
        Frame.GetComponent<Renderer>().material.SetVector("_Uvpoint2", new Vector4(BottomLeft_Pl_W.x, BottomLeft_Pl_W.y, BottomLeft_Pl_W.z, 1));
        Frame.GetComponent<Renderer>().material.SetVector("_Uvpoint3", new Vector4(TopRight_Pl_W.x, TopRight_Pl_W.y, TopRight_Pl_W.z, 1));
        Frame.GetComponent<Renderer>().material.SetVector("_Uvpoint4", new Vector4(BottomRight_Pl_W.x, BottomRight_Pl_W.y, BottomRight_Pl_W.z, 1));

        // BLrenderIntoTexture tells GetGPUProjectionMatrix whether the target is a render texture,
        // which can flip Y on some graphics APIs. Multiplying projection by world-to-camera maps
        // world points to clip space.
        var GPUProje = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, BLrenderIntoTexture);
        var w2cMat = Camera.main.worldToCameraMatrix;
        var matrix = GPUProje * w2cMat;
        Earth.GetComponent<Renderer>().material.SetMatrix("_VP", matrix);
        Frame.GetComponent<Renderer>().material.SetMatrix("_VP", matrix);
    }

    public void RemoveTexture()
    {
        Earth.GetComponent<Renderer>().material.mainTexture = Te_Tran;
        Frame.GetComponent<Renderer>().material.mainTexture = Te_Tran;
    }

    IEnumerator ScreenShot()
    {
        // ReadPixels copies from the current render target, so waiting for end of frame makes it
        // read the finished screen.
        yield return new WaitForEndOfFrame();
        Destroy(Tex_Captured);
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply uploads the read pixels to the GPU so the materials can show them.
        screenShot.Apply();
        Earth.GetComponent<Renderer>().material.mainTexture = screenShot;
        Frame.GetComponent<Renderer>().material.mainTexture = screenShot;
        Tex_Captured = screenShot;
    }
}
