using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Client of the game's server.
/// </summary>
public class sendData {
	/// <summary>
	/// Address of the game's server; this machine unless set otherwise.
	/// </summary>
	public static string serverAddress = "http://127.0.0.1:8080/";

	public class sendUserPoint {
	}

	public class createAnswers {
	}

	public class sendAnswers {
	}

	public class getUserId {
	}

	public class sendSelectedTeam {
	}

	/// <summary>
	/// The server's questions.json: the latest questions file's version and its name relative to
	/// the server's address.
	/// </summary>
	[Serializable]
	public class JSON_QuestionsFile {
		public int version;
		public string file;

		/// <summary>
		/// Puts the server's questions file in place of the device's copy when its version is above
		/// the saved QuestionsVersion. When the server can't be reached or its answer doesn't read,
		/// the device's copy stays.
		/// </summary>
		public IEnumerator CheckLastestQuestions() {
			WWW _request = new WWW (serverAddress + "questions.json");
			yield return _request;

			JSON_QuestionsFile _latest = null;
			if (string.IsNullOrEmpty (_request.error)) {
				try {
					_latest = JsonUtility.FromJson<JSON_QuestionsFile> (_request.text);
				} catch (Exception) {
					_latest = null;
				}
			}
			if (_latest == null || string.IsNullOrEmpty (_latest.file)) {
				Debug.Log ("Questions check failed: " + (string.IsNullOrEmpty (_request.error) ? "unreadable questions.json" : _request.error));
				yield break;
			}

			if (_latest.version > PlayerPrefs.GetInt ("QuestionsVersion")) {
				WWW _file = new WWW (serverAddress + _latest.file);
				yield return _file;
				if (!string.IsNullOrEmpty (_file.error)) {
					Debug.Log ("Questions check failed: " + _file.error);
					yield break;
				}
				File.WriteAllBytes (Application.persistentDataPath + "/DHQuestions.xml", _file.bytes);
				PlayerPrefs.SetInt ("QuestionsVersion", _latest.version);
				Debug.Log ("Questions updated to version " + _latest.version);
			}
		}
	}
}
