/*
 * Editor screen for the same actors JSON as the per-level screen, but for one actor model at a
 * time: the dropdown holds one ID-Level entry per model, and picking one rebuilds a flat column of
 * editable rows from the model's public fields by reflection. Edits write straight into the model;
 * int, float, string and bool edits then reorder the list, rebuild the collection's dictionary and
 * rename the current dropdown entry. OnButtonAdd and OnButtonRemove change only the list in
 * memory; OnButtonSave writes it to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.UI;

public class ActorSettingsRedactor : MonoBehaviour
{
	[SerializeField] private Dropdown dropdown;
	[SerializeField] private MaterilaKeySetter keysetter;

	[SerializeField] private SettingsRecordItem settingsRecord;
	[SerializeField] private TwoSettingsRecordItem twoSettingsRecord;
	[SerializeField] private DropdownSettingsRecordItem dropdownSettingsRecord;
	[SerializeField] private Transform recordsParent;
	
	private String FILENAME;

	private ActorsCollection actors;
	
	private ActorModel _selectedActor;

	private ActorModel selectedActor
	{
		get => _selectedActor;
		set
		{
			_selectedActor = value;
			UpdateUI();
		}
	}
	
	private List<GameObject> records = new List<GameObject>();

	/// <summary>
	/// PNG atlas names without extension, the only choices for BodyAtlasId and HeadAtlasId.
	/// </summary>
	private List<String> actorsBodyHeadToBeSelected;

	private void Start()
	{
		FILENAME = Application.dataPath + "/Resources/Settings/Jsons/actors.json";

		LocalizationProvider.LoadFromLocalSettings();
			

		dropdown.ClearOptions();
		actorsBodyHeadToBeSelected=new List<string>();
		foreach (var atlasPath in Directory.GetFiles(Application.dataPath + "/Art/Resources/Personages/Atlases/", "*.png"))
		{
			actorsBodyHeadToBeSelected.Add(Path.GetFileNameWithoutExtension(atlasPath));
		}
		// Loading fills the dropdown and builds the rows for the first model.
		OnButtonLoad();
	}

	public void OnButtonAdd()
	{
		// The setter refreshes textures for the copy right away. The suffix keeps the copy's ID
		// apart from its source, e.g. Knight level 1 shows as Knight@Copy-1.
		selectedActor = selectedActor.Copy();
		selectedActor.ID += "@Copy";
		actors.ListOfActors.Add(selectedActor);
		actors.ConvertListToDictionary();
		dropdown.AddOptions(new List<string>{string.Format("{0}-{1}", selectedActor.ID, selectedActor.Level)});
		// Selects the entry just appended, which is the copy's.
		dropdown.value = dropdown.options.Count - 1;
	}

	public void OnButtonRemove()
	{
		// Removal is not followed by ConvertListToDictionary, so the dictionary can still hold the
		// removed entry until reload. The last remaining entry is kept.
		if (actors.ListOfActors.Count <= 1)
		{
			return;
		}
		actors.ListOfActors.Remove(selectedActor);
		// GetNames lists one entry per model in list order, so dropdown index 0 and
		// ListOfActors[0] are the same model.
		selectedActor = actors.ListOfActors[0];
		dropdown.ClearOptions();
		dropdown.AddOptions(GetNames(actors.ListOfActors));
		dropdown.value = 0;
		OnActorSelected();
	}

	public void OnButtonLoad()
	{
		ParseActors(File.ReadAllText(FILENAME));
		dropdown.ClearOptions();
		dropdown.AddOptions(GetNames(actors.ListOfActors));
		dropdown.value = 0;
		OnActorSelected();
	}

	public void OnButtonSave()
	{
		if (File.Exists(FILENAME))
		{
			File.Delete(FILENAME);
		}

		// The whole collection is written with pretty printing.
		File.WriteAllText(FILENAME, JsonUtility.ToJson(actors, true));
		Debug.Log("SAVED!");
	}

	public void OnActorSelected()
	{
		// The caption is ID-Level, e.g. Knight-2 gives ID Knight and level 2; only the first two
		// parts of the split are read.
		selectedActor =
			actors.GetActorModelByIdAndLevel(dropdown.captionText.text.Split('-')[0],
				int.Parse(dropdown.captionText.text.Split('-')[1]));
		MakeLinker();
	}

	private void UpdateActor()
	{
		// Remove then Add then sort keeps the list ordered by ID and, within one ID, by Level.
		actors.ListOfActors.Remove(selectedActor);
		actors.ListOfActors.Add(selectedActor);
		actors.ListOfActors.Sort((a,b) =>
		{
			if (a.ID == b.ID)
			{
				return a.Level.CompareTo(b.Level);
			}

			return a.ID.CompareTo(b.ID);
		});
		// Rebuilt because the edit may just have changed ID or Level.
		actors.ConvertListToDictionary();
		// Only the label of the selected entry is rewritten, so a changed ID or Level shows at
		// once; the other options keep their order even though the list was sorted.
		dropdown.options[dropdown.value].text = string.Format("{0}-{1}", selectedActor.ID, selectedActor.Level);
		dropdown.RefreshShownValue();
		UpdateUI();
	}

	void UpdateUI()
	{
		if (_selectedActor==null)
		{
			return;
		}

		try
		{
			// Texture errors are logged, so the edited value is kept.
			keysetter.SetNewTextures(_selectedActor);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}


	private void MakeLinker()
	{
		foreach (var record in records)
		{
			Destroy(record.gameObject);
		}

		records.Clear();

		// One row per public field of the selected model.
		var currentFieldsInfo = selectedActor.GetType().GetFields();
		foreach (FieldInfo info in currentFieldsInfo)
		{
			MakeBinding(selectedActor, info);
		}
	}

	private void MakeBinding(ActorModel _model, FieldInfo info)
	{
		if (info.FieldType == typeof(int))
		{
			MakeLink(info.Name, (int) info.GetValue(_model), (int newValue) =>
			{
				info.SetValue(_model, newValue);
				UpdateActor();
			});
		}
		else if (info.FieldType == typeof(float))
		{
			MakeLink(info.Name, (float) info.GetValue(_model), (float newValue) =>
			{
				info.SetValue(_model, newValue);
				UpdateActor();
			});
		}
		else if (info.FieldType == typeof(string))
		{
			if (info.Name.Equals("BodyAtlasId") || info.Name.Equals("HeadAtlasId"))
			{
				MakeLink(info.Name, (string) info.GetValue(_model), (string newValue) =>
				{
					info.SetValue(_model, newValue);
					UpdateActor();
				},actorsBodyHeadToBeSelected);
			}
			else
			{
				MakeLink(info.Name, (string) info.GetValue(_model), (string newValue) =>
				{
					info.SetValue(_model, newValue);
					UpdateActor();
				});
			}
		}
		else if (info.FieldType == typeof(string[]))
		{
			// Joins items with ';' without a trailing one, e.g. ["a","b"] shows as "a;b".
			var currentStringBuilder = new StringBuilder();
			var strings = (string[]) info.GetValue(_model);
			foreach (string s in strings)
			{
				currentStringBuilder.Append(s).Append(';');
			}

			string result = currentStringBuilder.ToString();
			MakeLink(info.Name, result.Length > 0 ? result.Remove(result.Length - 1) : result, (newValue) =>
			{
				// Writes the split array back without calling UpdateActor, as do the Cash and
				// ActorRarity setters.
				info.SetValue(_model, newValue.Split(';'));
			});
		}
		else if (info.FieldType == typeof(Cash))
		{
			MakeLink(info.Name, ((Cash) info.GetValue(_model)).Coins, (newValue) =>
			{
				info.SetValue(_model, new Cash(newValue,0));
			});
		}
		else if (info.FieldType == typeof(ActorRarity))
		{
			MakeLink(info.Name, ((ActorRarity) info.GetValue(_model)).ToString(), (newValue) =>
			{
				info.SetValue(_model, (ActorRarity)Enum.Parse(typeof(ActorRarity), newValue));
			}, new List<string>(Enum.GetNames(typeof(ActorRarity))));
		}
		else if (info.FieldType == typeof(bool))
		{
			MakeLink(info.Name, ((bool) info.GetValue(_model)).ToString(), (newValue) =>
			{
				info.SetValue(_model, bool.Parse(newValue));
				UpdateActor();
			}, new List<string> {bool.TrueString, bool.FalseString});
		}
		else
		{
			Debug.Log("ignored " + info.FieldType);
		}
	}

	/// <summary>
	/// The text is turned back into T through Convert.ChangeType, which throws inside the callback
	/// when it does not fit, e.g. "abc" for int.
	/// </summary>
	private void MakeLink<T>(String _fieldName, T _fieldValue, Action<T> _onValueChanged)
	{
		AddRecord(_fieldName, _fieldValue.ToString(),(valueStr) =>
		{
			_onValueChanged((T) Convert.ChangeType(valueStr,typeof(T)));
		});
	}
	
	private void MakeLink<T>(String _fieldName, T _fieldValue1,T _fieldValue2, Action<T,T> _onValueChanged)
	{
		AddRecord(_fieldName, _fieldValue1.ToString(), _fieldValue2.ToString(),(valueStr1,valueStr2) =>
		{
			_onValueChanged((T) Convert.ChangeType(valueStr1,typeof(T)), (T) Convert.ChangeType(valueStr2,typeof(T)));
		});
	}
	
	private void MakeLink<T>(String _fieldName, T _fieldValue, Action<T> _onValueChanged, List<String> _dropdownVariants)
	{
		AddRecord(_fieldName, _fieldValue.ToString(), _dropdownVariants, (valueStr) =>
		{
			_onValueChanged((T) Convert.ChangeType(valueStr,typeof(T)));
		});
	}

	/// <summary>
	/// All items sit flat under recordsParent, in field order.
	/// </summary>
	private void AddRecord(String _fieldName,String _fieldValue, Action<String> _onValueChanged)
	{
		var instance = Instantiate(settingsRecord, recordsParent);
		instance.Init(_fieldName, _fieldValue, _onValueChanged);
		records.Add(instance.gameObject);
	}
	
	private void AddRecord(String _fieldName,String _fieldValue1,String _fieldValue2, Action<String,String> _onValueChanged)
	{
		var instance = Instantiate(twoSettingsRecord, recordsParent);
		instance.Init(_fieldName,_fieldValue1,_fieldValue2, _onValueChanged);
		records.Add(instance.gameObject);
	}

	private void AddRecord(String _fieldName, String _fieldValue1,List<string> _dropdownVariants, Action<String> _onValueChanged)
	{
		var instance = Instantiate(dropdownSettingsRecord, recordsParent);
		instance.Init(_fieldName, _fieldValue1, _onValueChanged, _dropdownVariants);
		records.Add(instance.gameObject);
	}

	private void ParseActors(String json)
	{
		actors = JsonUtility.FromJson<ActorsCollection>(json);
		actors.ConvertListToDictionary();
	}
	
	
	/// <summary>
	/// No de-duplication: each model gets its own ID-Level entry, matching the split in
	/// OnActorSelected.
	/// </summary>
	private List<String> GetNames(List<ActorModel> _actors)
	{
		List<String> names = new List<string>();
		foreach (var actor in _actors)
		{
			names.Add(string.Format("{0}-{1}",actor.ID,actor.Level));
		}
		return names;
	}
}
