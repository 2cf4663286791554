/*
 * Tracks one character's frustration, shown on a slider. CheckObject matches a delivered object's
 * name against likes (frustration drops) and dislikes (frustration rises), shows an emoji, and
 * renames the object "used" so Checker ignores it later. Either match clears the GameManager
 * countdown and flags the request as done. GameManager calls request to ask for something and
 * questFailed on a timeout. Enough dislikes load the BadEnding scene through the Menu object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Family : MonoBehaviour {

    //Publicas
	public string[] likes;
	public string[] dislikes;
	public int maxFrustration = 20;
	public int dislikeFrustration = 5;
	public int likeFrustration = 3;
	public int startingFrustation = 10;

    public GameObject[] emojis;

	public GameObject frustrationBar;
	//Efecto de sonido gritar
	public AudioClip grito;
	public AudioSource audioSource;

	public GameObject menu;

	/// <summary>
	/// Start overwrites this with startingFrustation.
	/// </summary>
	private int frustration = 10;

    public GameObject happy;
    public GameObject sad;
    public bool requesting;

	public GameObject GM;

	void Start()
    {
        frustration = startingFrustation;
		// The slider maximum is fixed at 20 no matter what maxFrustration holds.
		frustrationBar.GetComponent<Slider>().maxValue = 20;
		frustrationBar.GetComponent<Slider>().value = frustration;

		menu = GameObject.FindGameObjectWithTag("Menu");

		GM = GameObject.FindGameObjectWithTag("GM");
    }
    void Update()
    {   
    }

	void FrustationUpdate()
	{
		frustrationBar.GetComponent<Slider>().value = frustration;
	}   
	public  void CheckObject(GameObject givenObject)
	{
        


		for(int i = 0; i < likes.Length; i++)
		{
			// The check is made before subtracting, so the value can go below zero: 2 - 3 gives
			// -1. A name listed twice in likes counts twice.
			if(givenObject.name == likes[i]  && frustration > 0)
			{
				
				frustration -= likeFrustration;
				FrustationUpdate();
                StartCoroutine(EmojiDisplay("happy"));
				StartCoroutine(changeName(givenObject));
				// A liked or disliked delivery ends the active request and queues the next one.
				GM.GetComponent<GameManager>().requestCompleted |= GM.GetComponent<GameManager>().countDownTimer;
				GM.GetComponent<GameManager>().countDownTimer = false;
				
			}
		}
		
		for(int i = 0; i < dislikes.Length; i++)
		{
			if(givenObject.name == dislikes[i])
			{
				
				frustration += dislikeFrustration;
				FrustationUpdate();
                StartCoroutine(EmojiDisplay("sad"));
                
                
                // Only a dislike checks the limit. With the defaults (start 10, +5 per dislike,
                // max 20), the second dislike reaches 20 and starts the loss.
                if(frustration >= maxFrustration)
                {
                	StartCoroutine(LoseGame());
                }
                // The 0.5 s delay keeps the name unchanged until the effects above have run; after
                // that, Checker's "used" test rejects the object.
                StartCoroutine(changeName(givenObject));
				// Same hand-off as in the likes loop: requestCompleted is set only if a countdown
				// was running.
				GM.GetComponent<GameManager>().requestCompleted |= GM.GetComponent<GameManager>().countDownTimer;
				GM.GetComponent<GameManager>().countDownTimer = false;
                
			}
		}
		
		
	}
	public void questFailed()
	{
		// This fixed penalty of 6 does not check maxFrustration, so a timeout alone never starts
		// LoseGame.
		frustration += 6;
		FrustationUpdate();
		StartCoroutine(EmojiDisplay("sad"));      
	}

	public void request()
	{
		


		StartCoroutine(EmojiDisplay("likes"));
		Gritar();
	}

	private void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.tag == "Pickable" || collision.gameObject.tag == "Player")
		{
			Gritar();
		}
	}

	public void Gritar()
	{
		audioSource.PlayOneShot(grito, 1);
	}


    IEnumerator changeName(GameObject other)
    {
		yield return new WaitForSeconds(0.5f);
		other.name = "used";
	}
	IEnumerator LoseGame()
	{
		print("antes de esperar");
		yield return new WaitForSeconds(1);
		menu.GetComponent<Menu>().LoadLevel("BadEnding");
		print("escena cargada?");
	}

    /// <summary>
    /// n must be "happy", "sad" or "likes"; any other string shows nothing.
    /// </summary>
    IEnumerator EmojiDisplay(string n)
    {
        if(n == "happy")
        {
            happy.SetActive(true);
            yield return new WaitForSeconds(2);
            happy.SetActive(false);
        }
        if (n == "sad")
        {
            sad.SetActive(true);
            yield return new WaitForSeconds(2);
            sad.SetActive(false);
        }
        if (n == "likes")
        {
            // The integer Random.Range leaves out its upper bound, so any index of emojis can be
            // picked; an empty array throws here.
            GameObject emoji = emojis[Random.Range(0, emojis.Length)];
            emoji.SetActive(true);
            yield return new WaitForSeconds(2);
            emoji.SetActive(false);
        }

    }
}
