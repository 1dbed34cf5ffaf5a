/*
 * Shows the application version in the attached Text on Awake.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Helpers
{
	public class VersionView : MonoBehaviour
	{
		// Use this for initialization
		private void Awake()
		{
			GetComponent<Text>().text = Application.version;
		}
	}
}
