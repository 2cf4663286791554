/*
 * Handles scenes and time. The O key reloads the Game scene and P quits at any moment. The public
 * methods, called by other scripts through the Menu-tagged object, load scenes, pause by setting
 * timeScale, and show or hide the tutorial and intro panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour { 
	
	public GameObject tutorialMenu;

    public GameObject panelIntro;
    // Update is called once per frame
    void Update () {
	if (Input.GetKeyDown("o"))
	{
		SceneManager.LoadScene("Game");
	}
    if (Input.GetKeyDown("p"))
    {
        Application.Quit();
    }
	}
	public void PauseGame()
	{
		// A timeScale of 0 stops FixedUpdate and scaled waits, but Update and key input keep
		// running.
		Time.timeScale = 0;
	}
	public void ResumeGame()
	{
		Time.timeScale = 1;
	}
	public void LoadLevel(string level)
	{
		SceneManager.LoadScene(level);
	}
	
	public void QuitGame()
	{
		Application.Quit();
	}
	
	public void StartFreeMode()
	{
		tutorialMenu.SetActive(false);
	}
	public void StartIntro()
	{
		panelIntro.SetActive(true);
	}
}
