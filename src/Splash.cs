using UnityEngine;

public class Splash : MonoBehaviour {
    void Start()
    {
        // GameDirector starts up before the splash timer runs.
        GameDirector.Instance.Init();
        Invoke("HideSplash", 2.0f); //ensure we start with a 2 second delay
    }

    public void HideSplash()
    {
        this.gameObject.SetActive(false);
    }
}
