// The prefab templates that carry data, made from start/prefabs.txt (its header says the format):
// resources, block codes, structures, settlers, animals, enemies, arrows, particles, and GUIManager's
// sort arrays. Fields are set by reflection; the hierarchy each kind needs is built here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class SceneBuilder
{
	// Every template by its record's KIND:KEY, as the data names them.
	readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();

	void BuildPrefabs(string dataPath)
	{
		var records = ReadPrefabData(dataPath);
		// All objects first, so the fields can name any record.
		var made = records.Select(r => r.kind == "gui" ? guiMgr : templates[r.kind + ":" + r.key] = MakeTemplate(r.kind, r.f)).ToList();

		var resources = new Dictionary<int, Transform>();
		var builds = new Dictionary<int, Transform>();
		var blocks = new Dictionary<int, Transform>();
		var rm = resourceMgr.GetComponent<ResourceManager>();
		var um = unitMgr.GetComponent<UnitManager>();
		for (int i = 0; i < records.Count; i++)
		{
			var r = records[i];
			GameObject go = made[i];
			SetFields(go, r.f);
			if (r.kind == "gui")
				continue;
			Finish(go, r.kind, r.key);
			Template(go);
			Transform t = go.transform;
			switch (r.kind)
			{
				case "res":
				case "equip":
					resources[int.Parse(r.key)] = t;
					break;
				case "block":
					string[] range = r.key.Split('-');
					for (int code = int.Parse(range[0]); code <= int.Parse(range[range.Length - 1]); code++)
						blocks[code] = t;
					break;
				case "build":
					if (r.key == "goblinFire")
						craftMgr.GetComponent<CraftingManager>().goblinFireObj = t;
					else
						builds[int.Parse(r.key)] = t;
					break;
				case "unit":
				case "fauna":
				case "enemy":
					FieldInfo field = typeof(UnitManager).GetField(r.key);
					if (field.FieldType.IsArray)
						field.SetValue(um, ((Transform[])field.GetValue(um)).Append(t).ToArray());
					else
						field.SetValue(um, t);
					break;
			}
		}
		rm.resourceObjects = Slots(resources, null);
		rm.buildObjects = Slots(builds, null);
		chunkMgr.GetComponent<ChunkManager>().blockObjects = Slots(blocks, blocks[0]).ToList();
	}

	// Index i holds the record keyed i; keys without a record get `missing`.
	static Transform[] Slots(Dictionary<int, Transform> byIndex, Transform missing)
	{
		var slots = new Transform[byIndex.Keys.Max() + 1];
		for (int i = 0; i < slots.Length; i++)
			slots[i] = byIndex.TryGetValue(i, out Transform t) ? t : missing;
		return slots;
	}

	// The records in file order, each with the defaults of its kind merged under its own fields.
	static List<(string kind, string key, Dictionary<string, string> f)> ReadPrefabData(string path)
	{
		var records = new List<(string, string, Dictionary<string, string>)>();
		var defaults = new Dictionary<string, Dictionary<string, string>>();
		foreach (string line in File.ReadAllLines(path))
		{
			List<string> words = Regex.Matches(line.Split('#')[0], "(?:[^\\s\"]|\"[^\"]*\")+").Select(m => m.Value).ToList();
			if (words.Count < 2)
				continue;
			bool isDefault = words[0] == "defaults";
			string kind = words[isDefault ? 1 : 0];
			if (!defaults.TryGetValue(kind, out var f))
				defaults[kind] = f = new Dictionary<string, string>();
			if (!isDefault)
				f = new Dictionary<string, string>(f);
			foreach (string w in words.Skip(2))
			{
				int eq = w.IndexOf('=');
				if (eq <= 0)
					throw new FormatException(path + ": not field=value: " + w + " in: " + line);
				f[w.Substring(0, eq)] = w.Substring(eq + 1).Replace("\"", "");
			}
			if (!isDefault)
				records.Add((kind, words[1], f));
		}
		return records;
	}

	// The object, components and children a kind (and a structure's tag) needs.
	GameObject MakeTemplate(string kind, Dictionary<string, string> f)
	{
		string name = new[] { "resourceName", "structureName", "profession", "unitName", "animalType", "type" }
			.Select(k => f.TryGetValue(k, out string v) ? v : null).FirstOrDefault(v => v != null) ?? kind;
		GameObject go = Obj(name);
		Transform t = go.transform;
		f.TryGetValue("tag", out string tag);
		switch (kind)
		{
			case "res":
			case "block":
				go.AddComponent<Resource>();
				break;
			case "equip":
				go.AddComponent<Resource>();
				go.AddComponent<Equipment>();
				go.AddComponent<MeshRenderer>().material = Mat();
				break;
			case "build":
				MakeStructure(go, tag);
				break;
			case "unit":
				var u = go.AddComponent<UnitController>();
				Creature(go, true);
				tag = "ControllableUnit";
				u.highlight = Rend("highlight", t).transform;
				u.highlight.renderer.enabled = false;
				u.mainBone = Obj("mainBone", t).transform;
				u.weaponBoneR = Obj("weaponBoneR", u.mainBone).transform;
				u.weaponBoneL = Obj("weaponBoneL", u.mainBone).transform;
				u.bowRangeObj = Rend("bowRange", t).transform;
				u.bowRangeObj.localScale = Vector3.zero;
				if (f["profession"] == "Archer")
					Rend("arrows", t).GetComponent<MeshRenderer>().enabled = false;
				break;
			case "fauna":
				go.AddComponent<WildFauna>().mainBone = Obj("mainBone", t).transform;
				Creature(go, false);
				break;
			case "enemy":
				var e = go.AddComponent<Enemy>();
				Creature(go, true);
				e.mainBone = Obj("mainBone", t).transform;
				e.weaponBoneR = Obj("weaponBoneR", e.mainBone).transform;
				e.weaponBoneL = Obj("weaponBoneL", e.mainBone).transform;
				if (f.TryGetValue("weapon", out string weapon))
				{
					GameObject held = Rend("weaponR", e.weaponBoneR);
					held.AddComponent<Equipment>().equipmentName = weapon;
					if (tag == "Necromancer")
						held.AddComponent<ParticleSystem>(); // the staff's glow (Enemy.cs:243)
					e.weaponR = held.transform;
				}
				break;
			case "arrow":
				go.AddComponent<Arrow>();
				go.AddComponent<Rigidbody>();
				go.AddComponent<MeshRenderer>().material = Mat();
				Box(go, Vector3.zero, new Vector3(0.02f, 0.02f, 0.1f), true);
				tag = "Arrow";
				break;
			case "particle":
				go.AddComponent<ParticleSystem>();
				go.AddComponent<particleDestroy>();
				break;
			case "object":
				go.AddComponent<MeshRenderer>().material = Mat();
				break;
			default:
				throw new FormatException("prefabs.txt: unknown kind " + kind);
		}
		if (tag != null)
			go.tag = tag;
		return go;
	}

	// A settler, animal or enemy: animation clips, a one-voxel box for rays, triggers and searches.
	static void Creature(GameObject go, bool sounds)
	{
		go.AddComponent<Animation>();
		if (sounds)
			go.AddComponent<AudioSource>();
		go.AddComponent<MeshRenderer>().material = Mat();
		Box(go, new Vector3(0, 0.1f, 0), new Vector3(0.2f, 0.2f, 0.2f), false);
	}

	// A structure and the children its tag's code finds (SCENE.md section 2).
	static void MakeStructure(GameObject go, string tag)
	{
		Transform t = go.transform;
		go.AddComponent<BuildStructure>();
		go.AddComponent<AudioSource>();
		go.AddComponent<MeshRenderer>().material = Mat();
		Box(go, new Vector3(0, 0.1f, 0), new Vector3(0.2f, 0.2f, 0.2f), false);
		if (tag == "Forge")
		{
			PointLight(t, false);
			Obj("FORGEFIRE", t).AddComponent<ParticleSystem>();
		}
		else if (tag == "Camp Fire" || tag == "Campfire")
		{
			PointLight(t, true);
			Obj("FIRE", t).AddComponent<ParticleSystem>();
		}
		else if (tag == "Lamp Post")
			PointLight(t, true);
		else if (tag == "Door")
		{
			go.AddComponent<Animation>(); // open, shut, openloop
			GameObject hinge = Obj("HingeObject", t);
			hinge.AddComponent<Door>();
			// The leaf: the doorway's width, thin across it, so only a unit in the doorway opens it.
			Box(hinge, new Vector3(0, 0.1f, 0), new Vector3(0.2f, 0.2f, 0.1f), true);
		}
		else if (tag == "Ballista")
		{
			go.AddComponent<Animation>(); // fire, loading
			var b = go.AddComponent<Ballista>();
			// The mount turns the barrel's frame as the aim code takes it: the barrel's local x (the
			// " Horizontal Direction" slider, Ballista.Select) upright and, at rest (z 270), its -right
			// (where a bolt flies, Ballista.Load) ahead (+z, the crew 3 behind, BuildStructure.cs:486).
			Transform mount = Obj("mount", t).transform;
			mount.localPosition = new Vector3(0, 0.3f, 0);
			mount.localEulerAngles = new Vector3(0, 90, 90);
			b.barrel = Rend("barrel", mount).transform;
			b.barrel.localEulerAngles = new Vector3(0, 0, 270);
			// The zone it fires at, along the bolt's flight and turning with it (chosen: 1 wide, 5
			// long); layer 8 keeps it out of the click rays, as the pick box (ControlPlayer.cs:154,219).
			GameObject zone = Rend("trigger", b.barrel);
			zone.AddComponent<TriggerZone>();
			zone.layer = 8;
			Box(zone, new Vector3(-3, 0, 0), new Vector3(5, 1, 1), true);
			b.trigger = zone.transform;
			b.highlight = Rend("highlight", t).transform;
			b.highlight.renderer.enabled = false;
		}
		else if (tag == "ArcherTarget")
			go.AddComponent<ArcheryTarget>();
		else if (tag == "Dummy")
			go.AddComponent<Dummy>();
	}

	// Off until the game lights it; campfire and lamp lights flicker (001 lightflicker).
	static void PointLight(Transform parent, bool flicker)
	{
		GameObject go = Obj("Point light", parent);
		go.transform.localPosition = new Vector3(0, 0.3f, 0);
		go.AddComponent<Light>().enabled = false;
		if (flicker)
			go.AddComponent<lightflicker>();
	}

	static void Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		var box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
	}

	// Sets each field=value on the object's own behaviours that have that public field.
	void SetFields(GameObject go, Dictionary<string, string> f)
	{
		var behaviours = go.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject == go).ToArray();
		foreach (var kv in f)
		{
			if (kv.Key == "tag" || kv.Key == "weapon")
				continue;
			bool found = false;
			foreach (MonoBehaviour c in behaviours)
			{
				FieldInfo fi = c.GetType().GetField(kv.Key, BindingFlags.Public | BindingFlags.Instance);
				if (fi == null)
					continue;
				fi.SetValue(c, Parse(fi.FieldType, kv.Value));
				found = true;
			}
			if (!found)
				throw new FormatException("prefabs.txt: " + go.name + " has no field " + kv.Key);
		}
	}

	object Parse(Type type, string v)
	{
		if (type == typeof(string))
			return v;
		if (type.IsArray)
		{
			string[] parts = v.Length == 0 ? new string[0] : v.Split(',');
			Array a = Array.CreateInstance(type.GetElementType(), parts.Length);
			for (int i = 0; i < parts.Length; i++)
				a.SetValue(Parse(type.GetElementType(), parts[i]), i);
			return a;
		}
		if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4))
		{
			float[] n = v.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			return type == typeof(Vector2) ? new Vector2(n[0], n[1]) : type == typeof(Vector3) ? new Vector3(n[0], n[1], n[2]) : (object)new Vector4(n[0], n[1], n[2], n[3]);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(type, Parse(type.GetGenericArguments()[0].MakeArrayType(), v));
		if (type == typeof(GameObject) || type == typeof(Transform))
		{
			if (!templates.TryGetValue(v, out GameObject go))
				throw new FormatException("prefabs.txt: no record " + v);
			return type == typeof(GameObject) ? go : (object)go.transform;
		}
		return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
	}

	// What the loader sets itself, checks, and the blank art of each behaviour.
	static void Finish(GameObject go, string kind, string key)
	{
		var res = go.GetComponent<Resource>();
		if (res != null && kind != "block")
		{
			res.resourceIndex = res.objIndex = int.Parse(key);
			if (res.craftedName == "")
				res.craftedName = res.resourceName;
		}
		var eq = go.GetComponent<Equipment>();
		if (eq != null && res != null)
		{
			eq.resourceIndex = res.resourceIndex;
			if (eq.equipmentName == "")
				eq.equipmentName = res.resourceName;
		}
		var bs = go.GetComponent<BuildStructure>();
		if (bs != null && int.TryParse(key, out int index))
			bs.resourceObjIndex = index;
		if (bs != null && bs.givenName == "")
			bs.givenName = bs.structureName;
		if ((res != null && res.resourceTypes.Length != res.resourceAmounts.Length)
			|| (bs != null && bs.resourceTypes.Length != bs.resourceAmounts.Length))
			throw new FormatException("prefabs.txt: " + kind + " " + key + ": resourceTypes and resourceAmounts differ in length");
		foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>())
		{
			Art(c);
			// Clip arrays are indexed up to 4 (UnitController.Work.cs:490).
			foreach (FieldInfo fi in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (fi.FieldType == typeof(AudioClip[]) && ((AudioClip[])fi.GetValue(c)).Length == 0)
					fi.SetValue(c, Clips(5));
		}
	}
}
