/*
 * Empty behaviour: its Start, Update and OnClick hooks do nothing.
 */
using UnityEngine;

public class LOGIN_OnChecked : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnClick()
	{
	}
}
