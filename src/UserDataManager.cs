using UnityEngine;

// Owns the player's User; it is saved through PersistentData.
public class UserDataManager : MonoBehaviour
{
	public static UserDataManager Instance;

	public User userData;
	public Mission _activeMission;

	void Awake()
	{
		Instance = this;
		userData = new User();
	}
}
