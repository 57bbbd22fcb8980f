/*
 * Reloads the scene at build index 1 when Reset is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class ResetLevel : MonoBehaviour
{
    public void Reset()
    {
        SceneManager.LoadScene(1);
    }
}
