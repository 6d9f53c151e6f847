// Stand-in for PuppyBackend, the game's server (a plain stand-in, kept in a file beside the player prefs):
// storing entities. Only users are kept (collection "Users"); onSuccess is called at once.
using System;
using PuppyBackend.Users;
using PuppyBackend.Util;
using UnityEngine;

namespace PuppyBackend.Data
{
	public class PuppyData : MonoBehaviour
	{
		public void UpdateEntity(PuppyUser entity, string collection, Action<object> onSuccess, Action<object> onError)
		{
			if (entity == null)
			{
				if (onError != null)
					onError("no entity");
				return;
			}
			BackendStore store = BackendStore.Load();
			PuppyUser stored = store.Find(entity.Id);
			if (stored == null)
				store.Users.Add(entity);
			else
			{
				stored.Username = entity.Username;
				stored.Elo = entity.Elo;
			}
			store.Save();
			Debug.Log("PuppyBackend: " + collection + " " + entity.Id + " updated (" + entity.Username + ", " + entity.Elo + ")");
			if (onSuccess != null)
				onSuccess(entity);
		}
	}
}
