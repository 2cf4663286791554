/*
 * Runs the round loop. Start places a random character on each seat, collects the Family-tagged
 * objects, and schedules the first request. Each request starts a countdown and asks one seated
 * character. Update waits for a Family to set requestCompleted, or for the timer to run out, which
 * penalises every character. Either way the next request is scheduled 3 s later. Once maxRounds
 * rounds have been counted, the next request loads GoodEnding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {
	

	public GameObject[] characters;
	
	public GameObject[] seats;
	
	public GameObject[] seatedCharacters;
	

	private int round;

	public int maxTime = 10;

	private float countDown = 10;

	public Text countDownText;

	private int characterRequesting;

	public bool countDownTimer;
	
	public int maxRounds = 5;

	public bool requestCompleted;

	public Text objectPickedText;

	public GameObject menu;

	void Start () {
        menu = GameObject.FindGameObjectWithTag("Menu");

        // Picks are removed from this copy, so no character is placed twice; with more seats than
        // characters the list empties and the indexing throws.
        List<GameObject> unseated = new List<GameObject>(characters);
        
		for(int i = 0; i < seats.Length; i++)
		{
            int j = Random.Range(0, unseated.Count);
			GameObject character = Instantiate(unseated[j], seats[i].transform.position, Quaternion.identity);
			

			character.name = character.name.Replace(" Variant(Clone)", " ");

            unseated.RemoveAt(j);
		}
        seatedCharacters = GameObject.FindGameObjectsWithTag("Family");

        StartCoroutine(NextRequest());
	


        
	}
	


	void Update () {
		
		if(requestCompleted)
		{
			StartCoroutine(NextRequest());
			// NextRequest waits 3 s, and countDownTimer stays false until Request runs, so the
			// timer is paused in between.
			requestCompleted = false;
		}
		if(countDownTimer)
		{
			countDown -= Time.deltaTime;
			
			countDownText.text = countDown.ToString("F2") + "s";
			
			// Timing out resets countDown and turns the timer off before scheduling, so this
			// branch runs once for each request.
			if (countDown < 0)
			{
				
				for(int i = 0; i < seatedCharacters.Length;i++)
				{
					seatedCharacters[i].GetComponent<Family>().questFailed();
				}
				countDownTimer = false;
                countDown = maxTime;
                StartCoroutine(NextRequest());

            }
			
		}
		
	}
	
	void Request()
	{
		// round rises on each of the first maxRounds requests; with the default of 5, the sixth
		// call starts WinGame but still issues a request that frame.
		if(round >= maxRounds)
		{
			StartCoroutine(WinGame());
		}
		else
		{
			round++;
		}
		countDown = maxTime;
		countDownTimer = true;
		
		// Only indices 0 to 2 are used, so only the first three seated characters ever make
		// requests, and at least three must exist.
		characterRequesting = Random.Range(0, 3);
		
		seatedCharacters[characterRequesting].GetComponent<Family>().request();
		
	}

    IEnumerator NextRequest()
    {
        
		yield return new WaitForSeconds(3);
        Request();
    }
	public void DisplayObjectPicked(string name)
	{
		objectPickedText.text = name;
	}

	IEnumerator WinGame()
	{
		// A zero wait still moves the scene load to a later frame.
		yield return new WaitForSeconds(0);
		
		menu.GetComponent<Menu>().LoadLevel("GoodEnding");
	}
}
