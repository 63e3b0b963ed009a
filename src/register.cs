/*
 * Runs a game-activation screen in Unity's immediate-mode GUI. OnGUI draws one window chosen by
 * the integer status field, and its buttons start coroutines that post the serial, game id and a
 * machine string to a web endpoint. validateSerial and validateRegistration read the server's text
 * reply. On success they store results in PlayerPrefs (and in validateSerial also in GameManager
 * statics) and call restartGame. Otherwise they set status, message and validatingtext so the next
 * OnGUI pass shows another window. All state lives in private fields that the coroutines write and
 * OnGUI reads every frame.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class register : MonoBehaviour
{
	/// <summary>
	/// Public, so Unity serializes it per instance; OnGUI assigns it to GUI.skin before drawing,
	/// which makes custom styles such as "labelC" and "messagelbl" resolve against it.
	/// </summary>
	public GUISkin mySkin;
	/// <summary>
	/// Sent as txtGameId in both requests.
	/// </summary>
	private int gameID;
	private string first_name;
	private string last_name;
	private string email;
	private string password;
	private string nickname;
	private string serial;
	private string licensename;
	/// <summary>
	/// Selects the window OnGUI draws: 0 serial entry, 1 corrupt serial, 2 nickname-only
	/// activation, 3 full registration form, 4 no free licenses, 5 blacklisted, 99 general problem,
	/// 101 registered; any other value draws nothing. Values other than 0 and 99 come only from
	/// parsing a server reply.
	/// </summary>
	private int status;
	/// <summary>
	/// Counts attempts; once it reaches 5, the serial box and the Validate/Back buttons are
	/// replaced by a Quit button.
	/// </summary>
	private int num_tries;
	private string message;
	/// <summary>
	/// True while validateSerial is running; on the status 0 window it swaps the buttons for
	/// validatingtext, so a second request can't be started from there.
	/// </summary>
	private bool validating;
	/// <summary>
	/// While true, the Activate License button on the status 2 window is disabled;
	/// validateRegistration clears it on any reply it can show.
	/// </summary>
	private bool activating;
	private string validatingtext;

	/// <summary>
	/// Unity creates MonoBehaviour instances itself, so these values are only the starting state
	/// before Awake runs.
	/// </summary>
	public register()
	{
		gameID = 5;
		first_name = string.Empty;
		last_name = string.Empty;
		email = string.Empty;
		password = string.Empty;
		nickname = string.Empty;
		serial = string.Empty;
		licensename = string.Empty;
		status = 0;
		num_tries = 0;
		message = string.Empty;
		validating = false;
		activating = false;
		validatingtext = string.Empty;
	}

	public void Awake()
	{
		// Hides the GameManager GUI through a static flag so the two screens don't draw over each
		// other.
		GameManager.showGMgui = false;
		validating = false;
	}

	public void OnGUI()
	{
		// Used only to start this object's coroutines; it refers to the same instance as this.
		register __self = this;
		GUI.skin = mySkin;
		if (status == 0)
		{
			// Centres a 400x360 area: on a 1024x768 screen x = 512-200 = 312 and y = 384-180 =
			// 204; checked arithmetic throws on overflow.
			GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 180)), (float) 400, (float) 360), "Register Your Game", "window");
			GUILayout.BeginVertical();
			GUILayout.Space((float) 10);
			GUILayout.Label("Thank you for purchasing Circuit Defenders!", "labelC");
			GUILayout.Space((float) 10);
			GUILayout.Label("To play this game, you will be required to activate it. This only happens the first time you try to play it on a computer.", "labelC");
			GUILayout.Space((float) 5);
			GUILayout.Label("Please ensure you are not behind a password protected proxy server or firewall and that you do not have any internet blocking programs running.", "labelC");
			GUILayout.Space((float) 5);
			GUILayout.Label("Please type in or copy & paste the serial number you received when you purchased this game in the box below.", "labelC");
			GUILayout.Space((float) 10);
			if (num_tries < 5)
			{
				GUILayout.BeginVertical("box");
				GUILayout.BeginHorizontal();
				GUILayout.Label("Serial");
				// The text field caps input at 32 characters, the exact length the Validate button
				// requires.
				serial = GUILayout.TextField(serial, 32, GUILayout.Width((float) 320), GUILayout.Height((float) 25));
				// GUI.changed is true when a control changed this frame, so spaces are stripped as
				// the user types or pastes.
				if (GUI.changed)
				{
					serial = serial.Replace(" ", string.Empty);
				}
				GUILayout.EndHorizontal();
				GUILayout.EndVertical();
			}
			GUILayout.FlexibleSpace();
			GUILayout.Label(message, "messagelbl");
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (num_tries < 5)
			{
				if (!validating)
				{
					if (GUILayout.Button("Validate Serial Number", GUILayout.Width((float) 170), GUILayout.Height((float) 30)))
					{
						// The attempt is counted before the checks, so an empty or wrong-length
						// serial also uses up one of the five tries.
						num_tries = checked(num_tries + 1);
						message = string.Empty;
						serial = serial.Replace(" ", string.Empty);
						bool __valid = true;
						// An empty serial gets its own message; any other length must be exactly
						// 32 characters or the request is not sent.
						if (Extensions.get_length(serial) == 0)
						{
							message = "Please enter your Serial Number!";
							__valid = false;
						}
						else
						{
							if (Extensions.get_length(serial) != 32)
							{
								message = "Your Serial Number should be exactly 32 characters!\nIf copying & pasting, please make sure there are NO spaces.";
								__valid = false;
							}
						}
						if (__valid)
						{
							// validateSerial runs over many frames; it sets validating at once, so
							// from the next frame this branch shows validatingtext instead of the
							// buttons.
							StartCoroutine(__self.validateSerial());
						}
					}
					if (GUILayout.Button("I don\'t have a serial", GUILayout.Width((float) 140), GUILayout.Height((float) 30)))
					{
						message = "A web browser was launched showing the Circuit Defenders game page.\nClick on the BUY NOW button.\nOnce you have purchased your game you will be emailed a serial number.\nEnter that serial number here.";
						Application.OpenURL("http://store.quamelin.example/circuitdefenders.aspx");
					}
					if (GUILayout.Button("Back", GUILayout.Width((float) 60), GUILayout.Height((float) 30)))
					{
						// Goes through restartGame, which removes GameManager objects before
						// reloading the setup scene.
						StartCoroutine(__self.restartGame());
					}
				}
				else
				{
					GUILayout.Label(validatingtext);
				}
			}
			else
			{
				// Reassigned every frame while attempts are exhausted, so it overwrites any
				// message set elsewhere.
				message = "Sorry, you have run out of attempts!";
				if (GUILayout.Button("Quit", GUILayout.Width((float) 100), GUILayout.Height((float) 30)))
				{
					Application.Quit();
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space((float) 10);
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		else
		{
			if (status == 1)
			{
				GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 150)), (float) 400, (float) 300), "Authentication Problem!", "window");
				GUILayout.BeginVertical();
				GUILayout.Label("We have encountered a problem authenticating your License. Your serial number is possibly corrupt.", "labelC");
				GUILayout.Label(message, "messagelbl");
				GUILayout.Label("If you believe this is incorrect, please email us at SUPPORT@QUAMELIN.EXAMPLE.", "labelC");
				GUILayout.EndVertical();
				GUILayout.EndArea();
				// Uses an absolute Rect outside the layout area, placing the button 100 pixels
				// below screen centre.
				if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 75)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Quit"))
				{
					Application.Quit();
				}
			}
			else
			{
				if (status == 2)
				{
					GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 150)), (float) 400, (float) 300), "Your License Details", "window");
					GUILayout.BeginVertical();
					GUILayout.Space((float) 10);
					GUILayout.Label("Thanks, your serial number is valid and you have a spare license available that you can use to activate this game.", "labelC");
					GUILayout.Label("Please enter the name you would like to use for your\nHigh Score Name.", "labelC");
					GUILayout.BeginVertical("Box");
					GUILayout.BeginHorizontal();
					GUILayout.Label("High Score Name");
					// High score names are capped at 16 characters here, while the status 3 form
					// applies no cap.
					nickname = GUILayout.TextField(nickname, 16, GUILayout.Width((float) 200), GUILayout.Height((float) 25));
					GUILayout.EndHorizontal();
					GUILayout.EndVertical();
					GUILayout.Label(message, "messagelbl");
					GUILayout.Label(validatingtext);
					GUILayout.EndVertical();
					GUILayout.EndArea();
					// GUI.enabled = false greys out the following controls and makes them ignore
					// clicks; it is reset to true afterwards so GUI drawn later in the frame stays
					// usable.
					GUI.enabled = !activating;
					if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 75)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Activate License"))
					{
						// Only an empty name is rejected; validateRegistration posts the name plus
						// the empty or unchanged personal fields.
						if (Extensions.get_length(nickname) < 1)
						{
							message = "Please enter your High Score Name.";
						}
						else
						{
							StartCoroutine(__self.validateRegistration());
						}
					}
					GUI.enabled = true;
				}
				else
				{
					if (status == 3)
					{
						GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 200)), (float) 400, (float) 400), "Your License Details", "window");
						GUILayout.BeginVertical();
						GUILayout.Label("You have purchased this game through a 3rd party vendor!", "labelC");
						GUILayout.Label("Please enter your details below to finalise our registration process.", "labelC");
						GUILayout.Label("You will be using your email address and password to login and download future updates of this game, so please make sure your email is valid so we can notify you when your free updates are available.", "labelC");
						GUILayout.BeginVertical("Box");
						GUILayout.BeginHorizontal();
						GUILayout.Label("First Name", GUILayout.Width((float) 100));
						first_name = GUILayout.TextField(first_name, GUILayout.Width((float) 160), GUILayout.Height((float) 20));
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Label("Last Name", GUILayout.Width((float) 100));
						last_name = GUILayout.TextField(last_name, GUILayout.Width((float) 160), GUILayout.Height((float) 20));
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Label("Email Address", GUILayout.Width((float) 100));
						email = GUILayout.TextField(email, GUILayout.Width((float) 160), GUILayout.Height((float) 20));
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Label("Password", GUILayout.Width((float) 100));
						password = GUILayout.TextField(password, GUILayout.Width((float) 160), GUILayout.Height((float) 20));
						GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						GUILayout.Label("Highscore Name", GUILayout.Width((float) 100));
						nickname = GUILayout.TextField(nickname, GUILayout.Width((float) 160), GUILayout.Height((float) 20));
						GUILayout.EndHorizontal();
						GUILayout.EndVertical();
						GUILayout.BeginVertical("Box");
						GUILayout.BeginHorizontal();
						// The serial is shown read-only; it cannot be edited in this window.
						GUILayout.Label(RuntimeServices.op_Addition("Serial Number: ", serial), "labelc");
						GUILayout.EndHorizontal();
						GUILayout.EndVertical();
						GUILayout.Label(message, "messagelbl");
						GUILayout.EndVertical();
						GUILayout.EndArea();
						if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 75)), (float) (checked(Screen.height / 2 + 150)), (float) 150, (float) 30), "Register"))
						{
							// Each missing field adds its label plus ", ". For example, with first
							// name and email empty the string becomes "First Name, Email Address,
							// ". Trimming the last two characters and adding "." gives "Please
							// enter your First Name, Email Address."
							string __missing = string.Empty;
							if (Extensions.get_length(first_name) < 1)
							{
								__missing = RuntimeServices.op_Addition(__missing, "First Name, ");
							}
							if (Extensions.get_length(last_name) < 1)
							{
								__missing = RuntimeServices.op_Addition(__missing, " Last Name, ");
							}
							if (Extensions.get_length(email) < 1)
							{
								__missing = RuntimeServices.op_Addition(__missing, "Email Address, ");
							}
							if (Extensions.get_length(password) < 1)
							{
								__missing = RuntimeServices.op_Addition(__missing, "Password, ");
							}
							if (Extensions.get_length(nickname) < 1)
							{
								__missing = RuntimeServices.op_Addition(__missing, " Highscore Name, ");
							}
							if (__missing != string.Empty)
							{
								// Substring drops the trailing ", "; this only runs when at least
								// one label was added, so the length is never below 2.
								__missing = RuntimeServices.op_Addition(__missing.Substring(0, checked(Extensions.get_length(__missing) - 2)), ".");
								message = RuntimeServices.op_Addition("Please enter your ", __missing);
							}
							else
							{
								// Only reached when all five fields are non-empty; nothing checks
								// the email format.
								StartCoroutine(__self.validateRegistration());
							}
						}
					}
					else
					{
						if (status == 4)
						{
							GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 150)), (float) 400, (float) 300), "Activate Game", "window");
							GUILayout.BeginVertical();
							GUILayout.Label("We are sorry but there are no free licenses available for that Serial Number.", "messagelbl");
							GUILayout.Label("Try logging into the Quamelin Games website and clicking reset next to your license on your Donwloads/Licenses page to free it up again for re-activation.", "labelC");
							GUILayout.EndVertical();
							GUILayout.EndArea();
							// Both buttons sit side by side, 175 pixels left of centre and 25
							// pixels right of centre.
							if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 175)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Login to Quamelin"))
							{
								Application.OpenURL("https://store.quamelin.example/login.aspx");
							}
							if (GUI.Button(new Rect((float) (checked(Screen.width / 2 + 25)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Quit"))
							{
								Application.Quit();
							}
						}
						else
						{
							if (status == 5)
							{
								GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 150)), (float) 400, (float) 300), "Authentication Problem!", "window");
								GUILayout.BeginVertical();
								GUILayout.Label("Our license server says this Serial has been BLACKLISTED.", "labelC");
								GUILayout.Label(message, "messagelbl");
								GUILayout.Label("If you believe this is incorrect, please email us at SUPPORT@QUAMELIN.EXAMPLE.", "labelC");
								GUILayout.EndVertical();
								GUILayout.EndArea();
								if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 75)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Quit"))
								{
									Application.Quit();
								}
							}
							else
							{
								if (status == 99)
								{
									// The message shown here is set by validateSerial, either for
									// a license mismatch or as an empty-reply fallback.
									GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 150)), (float) 400, (float) 300), "Authentication Problem!", "window");
									GUILayout.BeginVertical();
									GUILayout.Label("We have encountered a problem when trying to authenticating your License.", "labelC");
									GUILayout.Label(message, "messagelbl");
									GUILayout.Label("If you believe this is incorrect, please email us at SUPPORT@QUAMELIN.EXAMPLE.", "labelC");
									GUILayout.EndVertical();
									GUILayout.EndArea();
									if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 75)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Quit"))
									{
										Application.Quit();
									}
								}
								else
								{
									if (status == 101)
									{
										GUILayout.BeginArea(new Rect((float) (checked(Screen.width / 2 - 200)), (float) (checked(Screen.height / 2 - 150)), (float) 400, (float) 300), "Thanks for registering!", "window");
										GUILayout.BeginVertical();
										GUILayout.Space((float) 10);
										// Only a Quit button is offered; this window does not call
										// restartGame.
										GUILayout.Label("You are now registered.\n\nPlease quit and restart to begin playing.", "labelC");
										GUILayout.EndVertical();
										GUILayout.EndArea();
										if (GUI.Button(new Rect((float) (checked(Screen.width / 2 - 75)), (float) (checked(Screen.height / 2 + 100)), (float) 150, (float) 30), "Quit"))
										{
											Application.Quit();
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows a connecting text for one second, then posts the serial, game id and machine string
	/// and polls the request each frame. The reply decides whether to store the license and
	/// restart, switch windows through status, or return to serial entry.
	/// </summary>
	public System.Collections.IEnumerator validateSerial()
	{
		validating = true;
		message = string.Empty;
		validatingtext = "Connecting to Quamelin Server...";
		yield return new WaitForSeconds(1.0f);
		validating = true;
		string mac = SetupHS.SetUpTheHS();
		// The machine string from SetupHS.SetUpTheHS is sent with its hyphens removed.
		mac = mac.Replace("-", string.Empty);
		string url = "https://store.quamelin.example/register/validateserial.ashx";
		WWWForm form = new WWWForm();
		form.AddField("txtSerial", serial);
		form.AddField("txtGameId", gameID);
		form.AddField("txtMac", mac);
		float elapsed = 0.0f;
		WWW www = new WWW(url, form);
		validatingtext = "Validating your Serial Number...";
		// Elapsed time adds up Time.deltaTime, so polling stops after about 10 seconds of frame
		// time. The request itself is not cancelled, which is why isDone is checked below.
		while (www.progress < 1.0f && elapsed < 10.0f)
		{
			elapsed += Time.deltaTime;
			yield return null;
		}
		if (www.error != null)
		{
			// A transport error is only logged; clearing validating brings the buttons back, and
			// the attempt has already been counted.
			Debug.Log(www.error);
			validating = false;
		}
		else
		{
			// A finished reply longer than one character is treated as a user id; shorter replies
			// fall through to the status-code branch.
			if (www.isDone && Extensions.get_length(www.data) > 1)
			{
				// When the id differs from the stored one, DHS.GetMac is called with the reply and
				// the unmodified machine string; a result of 0 shows the mismatch text on the
				// status 99 window.
				if (www.data != GameManager.userid)
				{
					if (DHS.GetMac(www.data, SetupHS.SetUpTheHS(), string.Empty) == 0)
					{
						status = 99;
						validatingtext = string.Empty;
						message = "Error: Your license information doesnt match. Please login to your account on the Quamelin Website and reset your license. \n\nYou will need the email address and the password you chose when you purchased or registered your game the first time.";
					}
					else
					{
						GameManager.userid = www.data;
						// PlayerPrefs persists the id under "userid" and the serial under "iWoz";
						// the GameManager statics are updated to the same values.
						PlayerPrefs.SetString("userid", GameManager.userid);
						PlayerPrefs.SetString("iWoz", serial);
						GameManager.iWoz = serial;
						validatingtext = "Writing Registation Details";
						yield return new WaitForSeconds(1.0f);
						// Restart waits until both keys are readable from PlayerPrefs.
						while (!PlayerPrefs.HasKey("userid") || !PlayerPrefs.HasKey("iWoz"))
						{
							yield return null;
						}
						GameManager.Demo = false;
						StartCoroutine(restartGame());
					}
				}
				else
				{
					// The id already matches, so only the serial is refreshed if it changed, and
					// then the same restart path runs.
					validatingtext = "Serial Number Valid";
					if (serial != GameManager.iWoz)
					{
						PlayerPrefs.SetString("iWoz", serial);
						GameManager.iWoz = serial;
					}
					validatingtext = "Writing Registation Details";
					yield return new WaitForSeconds(1.0f);
					while (!PlayerPrefs.HasKey("userid") || !PlayerPrefs.HasKey("iWoz"))
					{
						yield return null;
					}
					GameManager.Demo = false;
					StartCoroutine(restartGame());
				}
			}
			else
			{
				validating = false;
				if (Extensions.get_length(www.data) > 0)
				{
					// A one-character reply becomes the window number. For example, "4" opens the
					// no-free-licenses window. "1" shows the corrupt-serial window with "Incorrect
					// Serial Number" and counts another attempt.
					status = UnityBuiltins.parseInt(www.data);
					if (status < 2 || status > 98)
					{
						message = "Incorrect Serial Number ";
						num_tries = checked(num_tries + 1);
					}
				}
				else
				{
					// An empty reply, such as after the 10-second loop ended early, is shown as a
					// timeout on the status 99 window.
					validatingtext = "Timeout Connecting to Server";
					status = 99;
				}
			}
		}
		form = null;
		www = null;
	}

	/// <summary>
	/// Posts the serial, game id, machine string, the registration fields and a platform name. It
	/// waits for the request with no time limit, and the reply either stores the license and
	/// restarts or is shown to the user.
	/// </summary>
	public System.Collections.IEnumerator validateRegistration()
	{
		validatingtext = "Activating Game...";
		message = string.Empty;
		validating = true;
		activating = true;
		string mac = SetupHS.SetUpTheHS();
		mac = mac.Replace("-", string.Empty);
		string url = "https://store.quamelin.example/register/register.ashx";
		WWWForm form = new WWWForm();
		form.AddField("txtSerial", serial);
		form.AddField("txtGameId", gameID);
		form.AddField("txtMac", mac);
		form.AddField("txtFirstName", first_name);
		form.AddField("txtLastName", last_name);
		form.AddField("txtEmail", email);
		form.AddField("txtPassword", password);
		form.AddField("txtPlayerName", nickname);
		// Every platform other than the Windows player is reported as "osx".
		if (Application.platform == RuntimePlatform.WindowsPlayer)
		{
			form.AddField("txtPlatform", "windows");
		}
		else
		{
			form.AddField("txtPlatform", "osx");
		}
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error != null)
		{
			Debug.Log(www.error);
			validating = false;
		}
		else
		{
			if (Extensions.get_length(www.data) > 1)
			{
				// Only a reply of exactly 47 characters counts as success. The id, nickname and
				// serial are saved to PlayerPrefs, but unlike validateSerial no GameManager
				// statics are updated before the restart.
				if (Extensions.get_length(www.data) == 47)
				{
					PlayerPrefs.SetString("userid", www.data);
					PlayerPrefs.SetString("uname", nickname);
					PlayerPrefs.SetString("iWoz", serial);
					validatingtext = "Writing Registation Details";
					yield return new WaitForSeconds(1.0f);
					while (!PlayerPrefs.HasKey("userid") || !PlayerPrefs.HasKey("iWoz"))
					{
						yield return null;
					}
					GameManager.Demo = false;
					StartCoroutine(restartGame());
				}
				else
				{
					// Any other reply longer than one character is shown as text, and activating
					// is cleared so the user can try again.
					validating = false;
					activating = false;
					validatingtext = RuntimeServices.op_Addition("Issue Activating Game: ", www.data);
				}
			}
			else
			{
				// A reply of zero or one character is parsed as a window number, so the next frame
				// can switch windows, for example "4" to no free licenses.
				status = UnityBuiltins.parseInt(www.data);
				validating = false;
				activating = false;
				validatingtext = RuntimeServices.op_Addition("Activating Status: ", www.data);
			}
		}
		form = null;
		www = null;
	}

	/// <summary>
	/// Destroy only takes effect at the end of a frame, so the coroutine yields after each call and
	/// looks again; the loop ends once no object named "GameManager" remains, and then the "_Setup"
	/// scene is loaded by name.
	/// </summary>
	public System.Collections.IEnumerator restartGame()
	{
		while (GameObject.Find("GameManager"))
		{
			UnityEngine.Object.Destroy(GameObject.Find("GameManager"));
			yield return null;
		}
		Application.LoadLevel("_Setup");
	}

	public void Main()
	{
	}
}
