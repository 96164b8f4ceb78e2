/*
 * Scene switching for menu buttons: reloads the currently loaded level, loads build index 0, or
 * loads a chosen index, with an optional two-second delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SmallMenu : MonoBehaviour
{
    int i;

    public bool wait;
    public void NextLevel()
    {
        Application.LoadLevel(Application.loadedLevel); 
    }

    public void Menu()
    {
        Application.LoadLevel(0);
    }

    public void SetLevel(int index)
    {
        i = index;
        if (wait)
        {
            // Invoke finds load by its name, so renaming that method breaks the delayed path; i
            // keeps the index until the call fires.
            Invoke("load", 2);
        }
        else
        {
            load();
        }
        
    }

    void load()
    {
        Application.LoadLevel(i);
    }
}
