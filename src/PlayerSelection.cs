/*
 * Runs a character selection screen. Arrow buttons change the static SelectCount. Update clamps
 * it, shows only the chosen model, hides the arrow at either end, and picks Buy or Select with a
 * price label from PlayerPrefs. Purchases are stored as PlayerPrefs flags, and BuyButton deducts
 * their price from CashPref. Other handlers play a click and then toggle objects or load a scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelection : MonoBehaviour
{
    public static int SelectCount;
    int maxSelectCount;
    public GameObject leftBtn;
    public GameObject rightBtn;
    AudioSource audioSource;
    public AudioClip buttonSound;
    public GameObject[] Players;
    public GameObject BuyBtn;
    public GameObject SelectBtn;
    public Text buyText;
    public Text coins;

    void Awake()
    {

    }

    void Start()
    {
        SelectCount = 0;
        // Sets time back to normal speed, whatever the previous scene left it at.
        Time.timeScale = 1f;
        // This is the highest valid index, e.g. 2 for three players.
        maxSelectCount = Players.Length - 1;

        if (GetComponent<AudioSource>())
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    void Update()
    {
        coins.text = "" + PlayerPrefs.GetInt("CashPref");

        // SelectionBtn moves the index without limits, so this clamp pulls it back each frame. For
        // example, pressing left at 0 gives -1, which is reset to 0 here.
        if (SelectCount < 0)
        {
            SelectCount = 0;
        }
        else if (SelectCount > maxSelectCount)
        {
            SelectCount = maxSelectCount;
        }

        if (SelectCount == 0)
        {
            leftBtn.SetActive(false);
        }
        else
        {
            leftBtn.SetActive(true);
        }

        if (SelectCount == maxSelectCount)
        {
            rightBtn.SetActive(false);
        }
        else
        {
            rightBtn.SetActive(true);
        }


        // Index 0 is always free and selectable. Indices above 2 keep whatever button state was
        // last set.
        if (SelectCount == 0)
        {
            BuyBtn.gameObject.SetActive(false);
            SelectBtn.gameObject.SetActive(true);
            buyText.text = "Free";
        }
        else if (SelectCount == 1)
        {
            // Each paid player has three cases. Unbought and affordable shows Buy. Unbought and
            // short of coins hides both buttons. Bought shows Select. For example, 350 coins at
            // index 2 hides both buttons and shows the 500 price.
            if (PlayerPrefs.GetInt("Player2Buy") == 0 && PlayerPrefs.GetInt("CashPref") >= 200)
            {
                BuyBtn.gameObject.SetActive(true);
                SelectBtn.gameObject.SetActive(false);
                buyText.text = "200 ";
            }
            else if (PlayerPrefs.GetInt("Player2Buy") == 0 && PlayerPrefs.GetInt("CashPref") < 200)
            {
                BuyBtn.gameObject.SetActive(false);
                SelectBtn.gameObject.SetActive(false);
                buyText.text = "200";
            }
            else if (PlayerPrefs.GetInt("Player2Buy") == 1)
            {
                BuyBtn.gameObject.SetActive(false);
                SelectBtn.gameObject.SetActive(true);
                buyText.text = "Bought";
            }
        }
        else if (SelectCount == 2)
        {
            if (PlayerPrefs.GetInt("Player3Buy") == 0 && PlayerPrefs.GetInt("CashPref") >= 500)
            {
                BuyBtn.gameObject.SetActive(true);
                SelectBtn.gameObject.SetActive(false);
                buyText.text = "500";
            }
            else if (PlayerPrefs.GetInt("Player3Buy") == 0 && PlayerPrefs.GetInt("CashPref") < 500)
            {
                BuyBtn.gameObject.SetActive(false);
                SelectBtn.gameObject.SetActive(false);
                buyText.text = "500";
            }
            else if (PlayerPrefs.GetInt("Player3Buy") == 1)
            {
                BuyBtn.gameObject.SetActive(false);
                SelectBtn.gameObject.SetActive(true);
                buyText.text = "Bought";
            }

        }


        // Only the model at SelectCount stays active.
        for (int i = 0; i < Players.Length; i++)
        {
            if (SelectCount == i)
            {
                Players[i].SetActive(true);
            }
            else if (SelectCount != i)
            {
                Players[i].SetActive(false);
            }
        }
    }

    public void SelectionBtn(string direction)
    {
        audioSource.PlayOneShot(buttonSound);


        if (direction == "left")
        {
            Debug.Log("left pushed");
            SelectCount--;

        }
        else if (direction == "right")
        {
            SelectCount++;

        }
    }
    public void ActivateObject(GameObject active)
    {
        audioSource.PlayOneShot(buttonSound);
        active.SetActive(true);
    }
    public void DeactivateObject(GameObject deActive)
    {
        audioSource.PlayOneShot(buttonSound);
        deActive.SetActive(false);
    }
    public void ChangeScene(int levelno)
    {
        audioSource.PlayOneShot(buttonSound);
        // Loads the scene by build index.
        Application.LoadLevel(levelno);


    }
    public void BuyButton()
    {
        audioSource.PlayOneShot(buttonSound);
        if (SelectCount == 0)
        {
            // Index 0 is marked bought at no cost.
            PlayerPrefs.SetInt("Player1Buy", 1);
        }
        else if (SelectCount == 1)
        {
            PlayerPrefs.SetInt("Player2Buy", 1);
            // Subtracts the price from CashPref. Whether the player can afford it is settled by
            // Update, which shows Buy only when CashPref is at least the price.
            PlayerPrefs.SetInt("CashPref", (PlayerPrefs.GetInt("CashPref") - 200));
        }
        else if (SelectCount == 2)
        {
            PlayerPrefs.SetInt("Player3Buy", 1);
            PlayerPrefs.SetInt("CashPref", (PlayerPrefs.GetInt("CashPref") - 500));

        }
    }
}
