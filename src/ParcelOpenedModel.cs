/// <summary>
/// Serializable record of one reward from opening a parcel: either a character or an amount of
/// coins, gems or tickets, chosen by Type. ToString renders it as rich text for display. For a
/// character it looks up the first level model by CharacterId and colors the name by that model's
/// rarity. For a currency it prints Amount in green followed by a sprite tag.
/// </summary>
[System.Serializable]
public class ParcelOpenedModel
{
	public ParcelOpenedModelType Type;

	public string CharacterId;
	public bool FirstOpenCharacter;
	public string Description;
	public ActorRarity Rarity;
	public int Amount;

	public ParcelOpenedModel() { }

	public ParcelOpenedModel(
		string description,
		ActorRarity rarity,
		int amount,
		ParcelOpenedModelType type
	)
	{
		Description = description;
		Rarity = rarity;
		Amount = amount;
		Type = type;
	}

	public ParcelOpenedModel(
		string _characterId,
		bool _firstOpenCharacter,
		string description,
		ActorRarity rarity,
		int amount,
		ParcelOpenedModelType type
	)
		: this(description, rarity, amount, type)
	{
		// The character constructor reuses the four-argument constructor for the shared fields,
		// then adds the id and the first-open flag.
		CharacterId = _characterId;
		FirstOpenCharacter = _firstOpenCharacter;
	}

	public override string ToString()
	{
		switch (Type)
		{
			case ParcelOpenedModelType.Characters:
				// Index 0 of the level list for this id is used, and the null check below guards
				// only that element.
				ActorModel heroActorModel = SettingsProvider.Instance
					.Actors.GetActorModelLevelsById(CharacterId)[0];
				if (heroActorModel != null)
				{
					string rarityColor = ResourcesManager.GetRarityColorText(
						heroActorModel.Rarity
					);
					// Placeholder 2, the rarity color, fills the color tag, so the colored name
					// comes before the uncolored job name.
					return string.Format(
						"<color={2}>{0}</color> {1}",
						heroActorModel.GetName(),
						heroActorModel.GetJobName(),
						rarityColor
					);
				}
				return string.Empty;

			case ParcelOpenedModelType.Coins:
				// Example: Amount 50 gives "<color=green>50</color><sprite=2>". The three currency
				// cases differ only in the sprite index.
				return string.Format("<color=green>{0}</color>{1}", Amount, "<sprite=2>");

			case ParcelOpenedModelType.Gems:
				return string.Format("<color=green>{0}</color>{1}", Amount, "<sprite=1>");

			case ParcelOpenedModelType.Tickets:
				return string.Format("<color=green>{0}</color>{1}", Amount, "<sprite=4>");
			// Unhandled types render as an empty string, the same as a character whose model is
			// null.
			default:
				return string.Empty;
		}
	}
}
