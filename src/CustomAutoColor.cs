using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Captures the screen once when the whole card is in view and projects that image onto the card's
/// corners through coloringCustomMaterial, so the colouring becomes the model's texture.
/// </summary>
public class CustomAutoColor : MonoBehaviour
{
    public GameObject Card_Track;
    public Material coloringCustomMaterial;
    public Camera mainCamera;
    public GameObject parentAsset;
    public bool BLrenderIntoTexture;
    private Vector3 Center_Card;
    private float Half_W;
    private float Half_H;
    private Vector3 TopLeft_Pl_W;
    private Vector3 BottomLeft_Pl_W;
    private Vector3 TopRight_Pl_W;
    private Vector3 BottomRight_Pl_W;
    private bool B_Re;           // Becomes TRUE if recognizing target (because if we capture image and target isn't recognized we will get black texture material)
    /// <summary>
    /// Stays true after a capture, which stops Update from capturing again until RemoveTexture
    /// clears it.
    /// </summary>
    private bool B_Shot = false;
    // The last capture, freed when the next one replaces it.
    private Texture2D Tex_Captured;
    public bool vrMode = false;
    public bool wasScanned = false;
    public GameObject[] corners;
    // Use this for initialization
    void Start()
    {
        ViewBookAR.instance.colourManager = this;
        corners = GameObject.FindGameObjectsWithTag("Corner");

        // The model stays hidden until ScreenShot has read the pixels, so it is not part of the
        // image that becomes its texture.
        parentAsset.gameObject.SetActive(false);
        parentAsset.gameObject.transform.parent.gameObject.GetComponent<VelnetixEasyARImageTargetBehaviour>().TargetAllowAccess();
        // Corner points are taken once from Card_Track's pose at Start, and ApplyMaterial uses
        // them as they stand.
        SetupColorValues();
    }

    // ************************
    // *** SETUP COLOR VALUES ***
    // ************************

    void SetupColorValues()
    {
        //Create center point
        Center_Card = Card_Track.transform.position;

        //Getting values for servant planes borders
        Half_W = Card_Track.GetComponent<MeshFilter>().mesh.bounds.size.x * Card_Track.transform.localScale.x * 0.5f;
        // Z is used for height because the card plane lies in XZ. Example: bounds 10 wide at
        // localScale 0.1 gives Half_W = 10 * 0.1 * 0.5 = 0.5.
        Half_H = Card_Track.GetComponent<MeshFilter>().mesh.bounds.size.z * Card_Track.transform.localScale.z * 0.5f;

        //Create the corner points of the main plane

        TopLeft_Pl_W = Center_Card + new Vector3(-Half_W, 0, Half_H);
        // Offsets are along world X and Z and ignore Card_Track's rotation, so they match the
        // card's edges only while it is unrotated.
        BottomLeft_Pl_W = Center_Card + new Vector3(-Half_W, 0, -Half_H);
        TopRight_Pl_W = Center_Card + new Vector3(Half_W, 0, Half_H);
        BottomRight_Pl_W = Center_Card + new Vector3(Half_W, 0, -Half_H);
    }

    // Update is called once per frame
    void Update()
    {
        // In VR mode scanning is off: the button is hidden and no capture starts.
        if (vrMode)
		{
            ViewBookAR.instance.UpdateScanButton(false);
            return;
		}

        ViewBookAR.instance.UpdateScanButton(IsRecognisingTarget());

        if (B_Shot == false)
        {
            if (IsRecognisingTarget())
            {
                // The capture starts only on the frame recognition begins. Losing the target
                // resets B_Re, so the next reacquisition triggers again.
                if (B_Re == false)
                {
                    StartCoroutine(Cancol_Occ());
                    B_Re = true;
                }
            }
            else
            {
                B_Re = false;
            }
        }
    }

    private bool IsRecognisingTarget()
	{
        // Checks if the target is recognised by the parent object being active.
        if (Card_Track.activeInHierarchy == false)
		{
            return false;
		}

        // Every tagged corner must be on screen, so the whole page is inside the captured frame.
        if (CheckCorners() != corners.Length)
		{
            return false;
		}

        return true;
	}

    // Checks if all the corners are within view of the camera.
    public int CheckCorners()
	{
        int cornersCount = 0;
        // FindGameObjectsWithTag finds only active objects, so this retries when none were active
        // at Start.
        if (corners.Length == 0)
		{
            corners = GameObject.FindGameObjectsWithTag("Corner");
        }

        foreach (GameObject corner in corners)
        {
            Vector3 position = mainCamera.WorldToViewportPoint(corner.gameObject.transform.position);
            // Z > 0 rejects points behind the camera, which can still project into the 0..1 range.
            if ((position.x >= 0 && position.x <= 1f) && (position.y >= 0 && position.y <= 1f)
                 && (position.z > 0) == true)
            {
                cornersCount++;
            }
        }

        return cornersCount;
	}

    // ************************
    // *** APPLY MATERIAL ***
    // ************************

    public void ApplyMaterial()
    {
        //Get current projection Matrix relatively your camera render target (texture or buffer)
        Matrix4x4 project_matrix = GL.GetGPUProjectionMatrix(mainCamera.projectionMatrix, BLrenderIntoTexture);

        //Getting modelView Matrix
        Matrix4x4 VV_Matrix = mainCamera.worldToCameraMatrix;

        //Calculation View-Projection Matrix
        Matrix4x4 VP_Matrix = project_matrix * VV_Matrix;

        // *** Output settings for the colouring material ***
        coloringCustomMaterial.SetVector("_Uvpoint1", new Vector4(TopLeft_Pl_W.x, TopLeft_Pl_W.y, TopLeft_Pl_W.z, 1));
        coloringCustomMaterial.SetVector("_Uvpoint2", new Vector4(BottomLeft_Pl_W.x, BottomLeft_Pl_W.y, BottomLeft_Pl_W.z, 1));
        coloringCustomMaterial.SetVector("_Uvpoint3", new Vector4(TopRight_Pl_W.x, TopRight_Pl_W.y, TopRight_Pl_W.z, 1));
        coloringCustomMaterial.SetVector("_Uvpoint4", new Vector4(BottomRight_Pl_W.x, BottomRight_Pl_W.y, BottomRight_Pl_W.z, 1));
        //Setting the View-Projection variable 
        coloringCustomMaterial.SetMatrix("_VP", VP_Matrix);

    }

    // ************************
    // *** COROUTINE HELPER ***
    // ************************

    IEnumerator Cancol_Occ()
    {
        yield return new WaitForEndOfFrame();
        StartCoroutine(ScreenShot());
        // This runs before ScreenShot reads the pixels, which happens one end of frame later.
        ApplyMaterial();
    }

    // ************************
    // *** SCREEN SHOT PART ***
    // ************************

    IEnumerator ScreenShot()
    {
        // The scan UI is hidden for one frame so it is not captured.
        ViewBookAR.instance.UIScanActive(false);
        yield return new WaitForEndOfFrame();

        //First we creating texture
        Texture2D Tex_RenderTexture;
        // If tracking was lost while waiting, no texture is taken and B_Shot stays false, so
        // Update tries again. The model stays hidden until then.
        if (B_Re == true)
        {
            Destroy(Tex_Captured);
            Tex_RenderTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            //Filling this texture with pixels
            Tex_RenderTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            Tex_RenderTexture.Apply();
            //Finally converting texture to material for occlusion material
            coloringCustomMaterial.mainTexture = Tex_RenderTexture;
            Tex_Captured = Tex_RenderTexture;

            B_Shot = true;

        }
        ViewBookAR.instance.UIScanActive(true);
        if (B_Shot == false)
        {
            yield break;
        }
        // Enable card model and start searching again
        parentAsset.gameObject.SetActive(true);
        parentAsset.gameObject.transform.parent.gameObject.GetComponent<VelnetixEasyARImageTargetBehaviour>().TargetAllowAccess();
    }

    /// <summary>
    /// Delay is in seconds.
    /// </summary>
    public void Rescan(float delay = 0.0f)
    {
        StartCoroutine(IERescan(delay));
    }

    public void FirstBookScan()
	{
        Rescan();
	}

    /// <summary>
    /// Hides the model and removes target access before clearing the flags, so the next full view
    /// captures again.
    /// </summary>
    IEnumerator IERescan(float delay = 0.0f)
    {
        yield return new WaitForSeconds(delay);
        parentAsset.gameObject.transform.parent.gameObject.GetComponent<VelnetixEasyARImageTargetBehaviour>().TargetRemoveAccess();
        parentAsset.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        RemoveTexture();
    }

    public void RemoveTexture()
    {
        B_Re = false;
        B_Shot = false;
    }
}
