/*
 * Gives each subclass type one shared instance, found in the loaded scene on first access when
 * unset.
 */
using UnityEngine;

/// <summary>
/// シングルトンのMonoBehaviour
/// </summary>
public class SMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	// 共有インスタンス
	public static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
