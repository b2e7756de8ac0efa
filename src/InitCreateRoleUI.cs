/*
 * Opens the CreateRole UI through UIManager once, on Start.
 */
using UnityEngine;
using ObneTra;

public class InitCreateRoleUI :  UiBase
{
    void Start()
	{
	    UIManager.Instance.OpenUi("CreateRole", true);
	}
	
	void Update()
	{
	    
	}
}
