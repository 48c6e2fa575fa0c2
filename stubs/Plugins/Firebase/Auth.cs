// Stand-in for Firebase Authentication (Firebase.Auth): anonymous sign-in only. The user id is made once and
// kept in firebase_uid.txt in Application.persistentDataPath, so every sign-in in that data folder is the same
// user. Signing in also marks the database as connected (".info/connected").
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;

namespace Firebase.Auth
{
	public sealed class FirebaseAuth
	{
		public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

		/// <summary>Null until signed in; the host reads CurrentUser.UserId for the "{uid}" of its db command.</summary>
		public FirebaseUser CurrentUser { get; private set; }

		public Task<FirebaseUser> SignInAnonymouslyAsync()
		{
			string file = Path.Combine(Application.persistentDataPath, "firebase_uid.txt");
			string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
			if (id.Length == 0)
			{
				const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
				id = new string(Enumerable.Range(0, 28).Select(i => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
				File.WriteAllText(file, id);
			}
			CurrentUser = new FirebaseUser(id);
			Tree.Set(".info/connected", true);
			return Task.FromResult(CurrentUser);
		}

		public void SignOut()
		{
			CurrentUser = null;
			Tree.Set(".info/connected", false);
		}
	}

	public sealed class FirebaseUser
	{
		internal FirebaseUser(string userId) { UserId = userId; }

		public string UserId { get; }

		/// <summary>An anonymous user has no name.</summary>
		public string DisplayName { get { return ""; } }
	}
}
