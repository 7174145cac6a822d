/*
 * Editor screen that loads the actors JSON, lists each distinct actor ID in a dropdown and shows
 * that actor's levels 0 to 3 side by side as editable rows, built by reflection over the model's
 * public fields. Each field name gets one row transform shared by all levels, so a value from
 * level 1, 2 or 3 sits next to the same field of level 0. Edits are written straight into the
 * parsed models through FieldInfo.SetValue, and OnButtonSave serializes the whole collection back
 * over the file. Start has to run first, since it sets the file path and the atlas name list used
 * by the body and head dropdowns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Scripts.Core.Types;
using UnityEngine;
using UnityEngine.UI;

public class ActorLevelsSettingsRedactor : MonoBehaviour
{
	[SerializeField] private Dropdown dropdown;
	[SerializeField] private MaterilaKeySetter keysetter;

	[SerializeField] private SettingsRecordItem settingsRecord;
	[SerializeField] private TwoSettingsRecordItem twoSettingsRecord;
	[SerializeField] private DropdownSettingsRecordItem dropdownSettingsRecord;
	/// <summary>
	/// recordsParent holds one row per field; levelInRecordsParent is the template cloned for each
	/// new row, and every clone is activated, so the template itself may stay inactive.
	/// </summary>
	[SerializeField] private Transform recordsParent;
	[SerializeField] private Transform levelInRecordsParent;
	
	private String FILENAME;

	private ActorsCollection actors;
	
	private ActorModel _selectedActor;

	/// <summary>
	/// Assigning through this property refreshes the textures via UpdateUI; the backing field is
	/// assigned nowhere else.
	/// </summary>
	private ActorModel selectedActor
	{
		get => _selectedActor;
		set
		{
			_selectedActor = value;
			UpdateUI();
		}
	}
	
	/// <summary>
	/// Every record item created since the last MakeLinker; they are destroyed and cleared at the
	/// start of the next one.
	/// </summary>
	private List<GameObject> records = new List<GameObject>();
	/// <summary>
	/// Field name to row transform: the first level that binds a field creates the row, and later
	/// levels add their items to that same row.
	/// </summary>
	private Dictionary<String, Transform> levelRecords = new Dictionary<string, Transform>();

	/// <summary>
	/// PNG atlas file names without extension, offered as the only choices for BodyAtlasId and
	/// HeadAtlasId.
	/// </summary>
	private List<String> actorsBodyHeadToBeSelected;

	private void Start()
	{
		// In the Editor Application.dataPath is the project's Assets folder, so loading and saving
		// use the JSON under Resources.
		FILENAME = Application.dataPath + "/Resources/Settings/Jsons/actors.json";

		LocalizationProvider.LoadFromLocalSettings();
			

		dropdown.ClearOptions();
		actorsBodyHeadToBeSelected=new List<string>();
		// Directory.GetFiles throws if the atlas folder does not exist.
		foreach (var atlasPath in Directory.GetFiles(Application.dataPath + "/Art/Resources/Personages/Atlases/", "*.png"))
		{
			actorsBodyHeadToBeSelected.Add(Path.GetFileNameWithoutExtension(atlasPath));
		}
		// Loading here also fills the dropdown and builds the rows for the first actor.
		OnButtonLoad();
	}
	
	public void OnButtonLoad()
	{
		// Re-reading replaces the whole collection, so unsaved edits are discarded.
		ParseActors(File.ReadAllText(FILENAME));
		dropdown.ClearOptions();
		dropdown.AddOptions(GetNames(actors.ListOfActors));
		// GetNames yields distinct IDs, so index 0 is the first ID in file order.
		dropdown.value = 0;
		OnActorSelected();
	}

	public void OnButtonSave()
	{
		if (File.Exists(FILENAME))
		{
			File.Delete(FILENAME);
		}

		File.WriteAllText(FILENAME, JsonUtility.ToJson(actors, true));
		Debug.Log("SAVED!");
	}

	public void OnActorSelected()
	{
		// The caption here is a bare actor ID, and the level 1 model becomes the selected one;
		// levels 0, 2 and 3 are looked up again by that ID in MakeLinker.
		selectedActor =
			actors.GetActorModelByIdAndLevel(dropdown.captionText.text,
				1);
		MakeLinker();
	}

	private void UpdateActor()
	{
		// Remove then Add moves the selected model to the end; the sort then restores order by ID
		// and, within one ID, by Level, e.g. (B,0),(A,2),(A,1) becomes (A,1),(A,2),(B,0).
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
			// Errors from the texture setter are logged instead of thrown, so an edit that leads
			// to a bad key still keeps its new value.
			keysetter.SetNewTextures(_selectedActor);
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}


	private void MakeLinker()
	{
		// Items are children of rows, and both lists are cleared so the following MakeBinding
		// calls start with no rows at all.
		foreach (var record in records)
		{
			Destroy(record.gameObject);
		}

		records.Clear();
		foreach (var row in levelRecords.Values)
		{
			Destroy(row.gameObject);
		}

		levelRecords.Clear();

		// Level 0 is the baseline: every field is shown in black.
		ActorModel lvl0Model = actors.GetActorModelByIdAndLevel(selectedActor.ID, 0);
		if (lvl0Model==null)
			Debug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 0);
		
		var currentFieldsInfo = lvl0Model.GetType().GetFields();
		foreach (FieldInfo info in currentFieldsInfo)
		{
			MakeBinding(lvl0Model, info, Color.black);
		}

		ActorModel lvl1Model = actors.GetActorModelByIdAndLevel(selectedActor.ID, 1);
		if (lvl1Model==null)
			Debug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 1);

		currentFieldsInfo = lvl1Model.GetType().GetFields();
		foreach (FieldInfo info in currentFieldsInfo)
		{
			// Level 1 shows every field; a value that differs from level 0 is green, e.g. 100
			// against 80.
			bool isSame = lvl0Model.GetType().GetField(info.Name).GetValue(lvl0Model).Equals(info.GetValue(lvl1Model));
			MakeBinding(lvl1Model, info, isSame ? Color.black : Color.green);
		}

		ActorModel lvl2Model = actors.GetActorModelByIdAndLevel(selectedActor.ID, 2);
		if (lvl2Model!=null)
		{
			currentFieldsInfo = lvl2Model.GetType().GetFields();
			foreach (FieldInfo info in currentFieldsInfo)
			{
				// Level 2 compares ToString texts and shows only fields that differ from level 1,
				// plus AbilityNameId and DeathInSeconds, which always get an item.
				bool isSame = lvl1Model.GetType().GetField(info.Name).GetValue(lvl1Model).ToString()
					.Equals(info.GetValue(lvl2Model).ToString());
				if (!isSame || info.Name.Equals("AbilityNameId") || info.Name.Equals("DeathInSeconds"))
					MakeBinding(lvl2Model, info, isSame ? Color.black : Color.green);
			}
		}
		else
		{
			Debug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 2);
		}
		

		ActorModel lvl3Model = actors.GetActorModelByIdAndLevel(selectedActor.ID, 3);
		if (lvl3Model!=null)
		{
			currentFieldsInfo = lvl3Model.GetType().GetFields();
			foreach (FieldInfo info in currentFieldsInfo)
			{
				// Level 3 is compared with level 2 through Equals and keeps only changed fields
				// plus DeathInSeconds.
				bool isSame = lvl2Model.GetType().GetField(info.Name).GetValue(lvl2Model)
					.Equals(info.GetValue(lvl3Model));
				if (!isSame || info.Name.Equals("DeathInSeconds"))
					MakeBinding(lvl3Model, info, isSame ? Color.black : Color.green);
			}

		}
		else
		{
			Debug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 3);
		}
	}

	/// <summary>
	/// Picks an editor by the field's exact type. GetLinkedNodeParent is evaluated before MakeLink
	/// runs, so the first binding of a name gets null and a fresh row, which PrepareLinkedNode then
	/// stores; types not listed are only logged.
	/// </summary>
	private void MakeBinding(ActorModel _model, FieldInfo info, Color color)
	{
		if (info.FieldType == typeof(int))
		{
			PrepareLinkedNode(info.Name, MakeLink(info.Name, (int) info.GetValue(_model), (int newValue) =>
			{
				info.SetValue(_model, newValue);
                UpdateActor();
			},color,GetLinkedNodeParent(info.Name)));
		}
		else if (info.FieldType == typeof(float))
		{
			PrepareLinkedNode(info.Name, MakeLink(info.Name, (float) info.GetValue(_model), (float newValue) =>
			{
				info.SetValue(_model, newValue);
                UpdateActor();
			},color,GetLinkedNodeParent(info.Name)));
		}
		else if (info.FieldType == typeof(string))
		{
			if (info.Name.Equals("BodyAtlasId") || info.Name.Equals("HeadAtlasId"))
			{
				PrepareLinkedNode(info.Name, MakeLink(info.Name, (string) info.GetValue(_model), (string newValue) =>
				{
					info.SetValue(_model, newValue);
                    UpdateActor();
				},actorsBodyHeadToBeSelected,color,GetLinkedNodeParent(info.Name)));
			}
			else
			{
				PrepareLinkedNode(info.Name, MakeLink(info.Name, (string) info.GetValue(_model), (string newValue) =>
				{
					info.SetValue(_model, newValue);
                    UpdateActor();
				},color,GetLinkedNodeParent(info.Name)));
			}
		}
		else if (info.FieldType == typeof(string[]))
		{
			// Joins items with ';' and drops the trailing one, e.g. ["a","b"] gives "a;b;" then
			// "a;b"; an empty array stays "".
			var currentStringBuilder = new StringBuilder();
			var strings = (string[]) info.GetValue(_model);
			foreach (string s in strings)
			{
				currentStringBuilder.Append(s).Append(';');
			}

			string result = currentStringBuilder.ToString();
			PrepareLinkedNode(info.Name,MakeLink(info.Name, result.Length > 0 ? result.Remove(result.Length - 1) : result, (newValue) =>
			{
				// Split turns the text back into the array: "a;b" gives two items, an empty text
				// one empty item. This setter doesn't call UpdateActor, so list order and textures
				// stay unchanged.
				info.SetValue(_model, newValue.Split(';'));
			},color,GetLinkedNodeParent(info.Name)));
		}
		else if (info.FieldType == typeof(Cash))
		{
			// Only Coins is edited; the written Cash always gets 0 as its second argument.
			PrepareLinkedNode(info.Name,MakeLink(info.Name, ((Cash) info.GetValue(_model)).Coins, (newValue) =>
			{
				info.SetValue(_model, new Cash(newValue,0));
			},color,GetLinkedNodeParent(info.Name)));
		}
		else if (info.FieldType == typeof(ActorRarity))
		{
			// T is string here; the callback parses the text back into an ActorRarity, and the
			// enum names are the only choices.
			PrepareLinkedNode(info.Name,MakeLink(info.Name, ((ActorRarity) info.GetValue(_model)).ToString(), (newValue) =>
			{
				info.SetValue(_model, (ActorRarity)Enum.Parse(typeof(ActorRarity), newValue));
			}, new List<string>(Enum.GetNames(typeof(ActorRarity))),color,GetLinkedNodeParent(info.Name)));
		}
		else if (info.FieldType == typeof(bool))
		{
			PrepareLinkedNode(info.Name,MakeLink(info.Name, ((bool) info.GetValue(_model)).ToString(), (newValue) =>
			{
				info.SetValue(_model, bool.Parse(newValue));
                UpdateActor();
			}, new List<string> {bool.TrueString, bool.FalseString},color,GetLinkedNodeParent(info.Name)));
		}
		else
		{
			Debug.Log("ignored " + info.FieldType);
		}
	}

	private void PrepareLinkedNode(String recordName, Transform recordParent)
	{
		// Only the first transform per name is kept; later calls pass that same row back, since it
		// was their parent.
		if (levelRecords.ContainsKey(recordName))
			return;
		levelRecords.Add(recordName, recordParent);
	}

	private Transform GetLinkedNodeParent(String recordName)
	{
		if (levelRecords.ContainsKey(recordName))
			return levelRecords[recordName];
		return null;
	}
	
	/// <summary>
	/// Wraps a typed callback in a string one: the item shows ToString of the value, and its text
	/// goes back through Convert.ChangeType, which throws inside the callback when it does not fit
	/// T, e.g. "abc" for int.
	/// </summary>
	private Transform MakeLink<T>(String _fieldName, T _fieldValue, Action<T> _onValueChanged,Color color, Transform parent=null)
	{
		return AddRecord(_fieldName, _fieldValue.ToString(), (valueStr) =>
		{
			_onValueChanged((T) Convert.ChangeType(valueStr, typeof(T)));
		}, color,parent);
	}
	
	private Transform MakeLink<T>(String _fieldName, T _fieldValue1, T _fieldValue2, Action<T, T> _onValueChanged,Color color, Transform parent=null)
	{
		return AddRecord(_fieldName, _fieldValue1.ToString(), _fieldValue2.ToString(), (valueStr1, valueStr2) =>
		{
			_onValueChanged((T) Convert.ChangeType(valueStr1, typeof(T)), (T) Convert.ChangeType(valueStr2, typeof(T)));
		}, color,parent);
	}
	
	private Transform MakeLink<T>(String _fieldName, T _fieldValue, Action<T> _onValueChanged, List<String> _dropdownVariants,Color color,Transform parent=null)
	{
		return AddRecord(_fieldName, _fieldValue.ToString(), _dropdownVariants, (valueStr) =>
		{
			_onValueChanged((T) Convert.ChangeType(valueStr, typeof(T)));
		},color,parent);
	}

	/// <summary>
	/// Returns the row it used so the caller can register it; a null parent makes and activates a
	/// new row.
	/// </summary>
	private Transform AddRecord(String _fieldName,String _fieldValue, Action<String> _onValueChanged, Color color, Transform parent=null)
	{
		if (parent == null)
		{
			parent = Instantiate(levelInRecordsParent,recordsParent);
			parent.gameObject.SetActive(true);
		}
		var instance = Instantiate(settingsRecord, parent);
		instance.Init(_fieldName, _fieldValue, _onValueChanged, color);
		records.Add(instance.gameObject);
		return parent;
	}
	
	private Transform AddRecord(String _fieldName,String _fieldValue1,String _fieldValue2, Action<String,String> _onValueChanged, Color color, Transform parent=null)
	{
		if (parent == null)
		{
			parent = Instantiate(levelInRecordsParent,recordsParent);
			parent.gameObject.SetActive(true);
		}
		var instance = Instantiate(twoSettingsRecord, parent);
		instance.Init(_fieldName,_fieldValue1,_fieldValue2, _onValueChanged, color);
		records.Add(instance.gameObject);
		return parent;
	}

	private Transform AddRecord(String _fieldName, String _fieldValue1,List<string> _dropdownVariants, Action<String> _onValueChanged, Color color, Transform parent=null)
	{
		if (parent == null)
		{
			parent = Instantiate(levelInRecordsParent,recordsParent);
			parent.gameObject.SetActive(true);
		}
		var instance = Instantiate(dropdownSettingsRecord, parent);
		instance.Init(_fieldName, _fieldValue1, _onValueChanged, _dropdownVariants, color);
		records.Add(instance.gameObject);
		return parent;
	}

	private void ParseActors(String json)
	{
		actors = JsonUtility.FromJson<ActorsCollection>(json);
		// Runs on every parse, before any GetActorModelByIdAndLevel lookup.
		actors.ConvertListToDictionary();
	}
	
	
	/// <summary>
	/// Keeps the first occurrence of each ID in list order, e.g. A,A,B gives A,B; the level is not
	/// part of the name.
	/// </summary>
	private List<String> GetNames(List<ActorModel> _actors)
	{
		List<String> names = new List<string>();
		foreach (var actor in _actors)
		{
			if (!names.Contains(actor.ID))
			{
				names.Add(actor.ID);
			}
		}
		return names;
	}
}
