/*
 * Loads the DiyScene scene through the UI object when clicked.
 */
using UnityEngine;

public class DiyBtnBehaviour : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void DiyBtnDidClick()
	{
		GameObject.Find("UI").SendMessage("LoadScene", "DiyScene");
	}
}
