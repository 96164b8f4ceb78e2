/*
 * Runs a wave-based mode. StartWave raises the 1-based waveNumber, shows the start animation and
 * heals the base. A second later, starting activates that wave's group and its environment. Update
 * then counts the children left in the group, draws the progress bar, and calls Stop when none
 * remain, which hides the group and shows the start button again. A saved wave in PlayerPrefs is
 * loaded once when the mode starts.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Waves : MonoBehaviour
{

    public int waveNumber;
    public GameObject[] waves;
    public GameObject[] wavesEnvironment;
    public TankBase playerBase;

    Vector3 restartPos;

    GameObject[] tanks;

    [SerializeField]
    public bool started;

    public Text waveText;

    public RectTransform healthBar;

    public GameObject startButton;

    public GameObject StartAnimation, StopAnimation, Cam;
    int maxObjInWave, ObjInWave;

    GameObject thisWave;
    

    // Start is called before the first frame update
    void Start()
    {
        restartPos = playerBase.SpawnPoint.position;
        // The saved wave is cleared at once, so it applies to one load only; a stored 0 reads as
        // no saved wave.
        if (PlayerPrefs.GetInt("wave") != 0)
        {
            waveNumber = PlayerPrefs.GetInt("wave");
            PlayerPrefs.SetInt("wave", 0);
            waveText.text = "wave " + (waveNumber + 1) + "/" + waves.Length;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (started)
        {
            if (playerBase != null)
            {
                // tanks keeps the base's last array of spawned tanks for use when the base no
                // longer exists.
                tanks = playerBase.tanksCreated;
            }


            // Enemies are counted as direct children of the wave group, so destroying one lowers
            // the count.
            ObjInWave = thisWave.transform.childCount;
            if (ObjInWave > maxObjInWave)
            {
                maxObjInWave = ObjInWave;
            }
            // The division is integer: 3 children left of 4 gives 300/4 = 75, drawn 225 wide; a
            // full wave is 300 wide.
            float finalWaveProcess = Mathf.Round(ObjInWave*100 / Mathf.Max(maxObjInWave, 1));
            finalWaveProcess = finalWaveProcess * 3;

            healthBar.sizeDelta = new Vector2(finalWaveProcess,healthBar.sizeDelta.y);

            if (ObjInWave == 0)
            {
                Stop();
            }
        }
    }

    public void StartWave()
    {
        // Past the last wave the counter still rises, but no wave starts.
        if (waveNumber >= waves.Length)
        {
            waveNumber += 1;
        }
        else
        {
            waveNumber += 1;

            GameObject StG = Instantiate(StartAnimation);

            StG.transform.Find("Text").GetComponent<Text>().text = "Wave " + waveNumber;

            if (playerBase != null)
            {
                playerBase.GetComponent<TankHealth>().takeDamage(-100);
            }
            
            // Invoke finds starting by its name, so that method must keep its name.
            Invoke("starting",1);
            
        }
    }

    void Stop()
    {

        started = false;
        startButton.SetActive(true);
        Instantiate(StopAnimation);
        waves[waveNumber-1].SetActive(false);
        if (wavesEnvironment[waveNumber - 1] != null)
        {
            wavesEnvironment[waveNumber - 1].SetActive(false);
        }
    }

    void starting()
    {
        waveText.text = "wave " + waveNumber + "/" + waves.Length;

        for (int i = 0; i < waves.Length;i++)
        {
            waves[i].SetActive(false);
        }
        waves[waveNumber-1].SetActive(true);

        // if wave has environment
        if (wavesEnvironment[waveNumber - 1] != null)
        {
            wavesEnvironment[waveNumber - 1].SetActive(true);
        }


        thisWave = waves[waveNumber-1];
        // The starting child count is the full-bar mark; Update raises it if more children appear.
        maxObjInWave = thisWave.transform.childCount;

        if (playerBase != null)
        {
            // With a base, its tanks go back to their spawn spots; without one, the last tanks
            // recorded are moved to the saved spawn point.
            playerBase.Reset();
        }
        else
        {
            for (int i = 0; i < tanks.Length; i++)
            {
                tanks[i].transform.position = restartPos;
            }
        }
        
        startButton.SetActive(false);

        started = true;
    }

}
