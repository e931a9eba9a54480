using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Player settings and key bindings, kept in a plain config file in the working folder: one
/// setting a line, bindings as key/modifier KeyCode names. The escape menu edits the fields live;
/// SaveConfig keeps them and LoadConfig brings back the saved ones.
/// </summary>
public class options : MonoBehaviour {

	const string configFile = "options.cfg";

	//0 pause when enemies are sighted, 1 pause on migration, 2 pause on unit death, 3 vertical sync.
	public bool[] toggleOptions;
	public float drawDistance;
	public float musicVolume;
	public float soundfxVolume;
	public float scrollSpeed;
	public float zoomSpeed;
	public float rotateSpeed;

	// One row a binding; the Get...Key methods below read them by row.
	public string[] actions = {"Menu", "Pause", "Cancel", "Camera Forward", "Camera Backward", "Camera Left", "Camera Right",
		"Camera Zoom In", "Camera Zoom Out", "Camera Rotate Left", "Camera Rotate Right", "Depth Level Up", "Depth Level Down",
		"Tab Forward", "Tab Backward", "Structure Rotate", "Unit Information", "Unit Professions", "Unit Equipment",
		"Unit Preferences", "Unit Halt", "Unit Speech Bubble"};
	public KeyCode[] keys;
	public KeyCode[] modifiers;

	static readonly KeyCode[] defaultKeys = {KeyCode.Escape, KeyCode.Space, KeyCode.Delete, KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D,
		KeyCode.KeypadPlus, KeyCode.KeypadMinus, KeyCode.Q, KeyCode.E, KeyCode.PageUp, KeyCode.PageDown,
		KeyCode.Tab, KeyCode.BackQuote, KeyCode.R, KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3,
		KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.C};

	public void LoadConfig () {
		if (!File.Exists(configFile)) {
			toggleOptions = new bool[4];
			drawDistance = 80f;
			musicVolume = 0.5f;
			soundfxVolume = 0.5f;
			scrollSpeed = 1f;
			zoomSpeed = 50f;
			rotateSpeed = 2f;
			keys = (KeyCode[])defaultKeys.Clone();
			modifiers = new KeyCode[actions.Length];
			SaveConfig();
			return;
		}
		StreamReader reader = File.OpenText(configFile);
		toggleOptions = new bool[4];
		for (int i = 0; i < toggleOptions.Length; i++) {
			toggleOptions[i] = bool.Parse(reader.ReadLine());
		}
		drawDistance = float.Parse(reader.ReadLine());
		musicVolume = float.Parse(reader.ReadLine());
		soundfxVolume = float.Parse(reader.ReadLine());
		scrollSpeed = float.Parse(reader.ReadLine());
		zoomSpeed = float.Parse(reader.ReadLine());
		rotateSpeed = float.Parse(reader.ReadLine());
		keys = new KeyCode[actions.Length];
		modifiers = new KeyCode[actions.Length];
		for (int i = 0; i < actions.Length; i++) {
			string[] binding = reader.ReadLine().Split('/');
			keys[i] = (KeyCode)Enum.Parse(typeof(KeyCode), binding[0]);
			modifiers[i] = (KeyCode)Enum.Parse(typeof(KeyCode), binding[1]);
		}
		reader.Close();
	}

	public void SaveConfig () {
		StreamWriter w = new StreamWriter(configFile);
		for (int i = 0; i < toggleOptions.Length; i++) {
			w.WriteLine(toggleOptions[i]);
		}
		w.WriteLine(drawDistance);
		w.WriteLine(musicVolume);
		w.WriteLine(soundfxVolume);
		w.WriteLine(scrollSpeed);
		w.WriteLine(zoomSpeed);
		w.WriteLine(rotateSpeed);
		for (int i = 0; i < actions.Length; i++) {
			w.WriteLine(Enum.GetName(typeof(KeyCode), keys[i]) + "/" + Enum.GetName(typeof(KeyCode), modifiers[i]));
		}
		w.Close();
	}

	// The row's modifier, when it has one, must be held.
	bool Modifier (int row) {
		return modifiers[row] == KeyCode.None || Input.GetKey(modifiers[row]);
	}

	// Triggers answer in the frame the key goes down.
	bool Pressed (int row) {
		return Input.GetKeyDown(keys[row]) && Modifier(row);
	}

	// Camera keys answer while the key is held.
	bool Held (int row) {
		return Input.GetKey(keys[row]) && Modifier(row);
	}

	public bool GetMenuKey () { return Pressed(0); }
	public bool GetPauseKey () { return Pressed(1); }
	public bool GetCancelKey () { return Pressed(2); }
	public bool GetCameraForwardKey () { return Held(3); }
	public bool GetCameraBackwardKey () { return Held(4); }
	public bool GetCameraLeftKey () { return Held(5); }
	public bool GetCameraRightKey () { return Held(6); }
	public bool GetCameraZoomInKey () { return Held(7); }
	public bool GetCameraZoomOutKey () { return Held(8); }
	public bool GetCameraRotateLeftKey () { return Held(9); }
	public bool GetCameraRotateRightKey () { return Held(10); }
	public bool GetDepthLevelUpKey () { return Pressed(11); }
	public bool GetDepthLevelDownKey () { return Pressed(12); }
	public bool GetTabForwardKey () { return Pressed(13); }
	public bool GetTabBackwardKey () { return Pressed(14); }
	public bool GetStructureRotateKey () { return Pressed(15); }
	public bool GetUnitInfoKey () { return Pressed(16); }
	public bool GetUnitProfessionKey () { return Pressed(17); }
	public bool GetUnitEquipmentKey () { return Pressed(18); }
	public bool GetUnitPreferencesKey () { return Pressed(19); }
	public bool GetUnitHaltKey () { return Pressed(20); }
}
