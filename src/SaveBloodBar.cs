/*
 * Stores a reference to a blood bar object through a plain property.
 */
using UnityEngine;

public class SaveBloodBar : MonoBehaviour
{
	GameObject mBloodBar;

	public GameObject BloodBar
	{
		get
		{
			return mBloodBar;
		}
		set
		{
			mBloodBar = value;
		}
	}
}
