/*
 * On Start, loads the scene named by the attached image target and switches ViewController to that
 * book's AR view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScannerLoadScene : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene(GetComponent<EasyAR.ImageTargetBehaviour>().Name);
        ViewController.instance.ToViewBookAR(GetComponent<EasyAR.ImageTargetBehaviour>().Name);
    }
}
