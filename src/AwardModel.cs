/*
 * Gathers rewards from drop-table entries and reward entries into totals of coins, gems and XP,
 * plus lists of parcels and tickets. Each entry is handled by its type string. Numeric amounts are
 * added to the totals, containers and parcels are appended as ParcelModel, and tickets are parsed
 * into a type. Values that fail to parse are logged and skipped, so one bad entry does not stop
 * the others. Repeated calls add to the totals.
 */
using System.Collections.Generic;

using Scripts.Models.Settings.RewardModel;

using System;

[Serializable]
public class AwardModel
{
    public int coinsAward;
    public int gemsAward;
    public int xp;
    public List<ParcelModel> parcels = new List<ParcelModel>();
    public List<TicketModel> tickets = new List<TicketModel>();

    public AwardModel() {}

    /// <summary>
    /// Each entry goes through the single-entry overload in list order.
    /// </summary>
    public void AddDropModel(List<DropTableModel> model)
    {
        foreach (var dropModel in model)
        {
            AddDropModel(dropModel);
        }
    }

    public void AddDropModel(DropTableModel model)
    {
        switch (model.Type)
        {
            case "Container":
                // Container and Parcel build the same ParcelModel: Value is the container name and
                // Amount is the count.
                parcels.Add(new ParcelModel { ContainerName = model.Value, count = model.Amount });
                break;

            case "Coins":
                int cointsTry;
                // Value is parsed as the coin count, so "250" adds 250 and Amount is ignored. A
                // value that fails to parse adds nothing and logs an error.
                if (int.TryParse(model.Value, out cointsTry))
                {
                    coinsAward += cointsTry;
                }
                else
                {
                    Logger.LogError("Bad model value in droprable " + model.Value + " type = ", model.Type);
                }
                break;

            case "Gems":
                int gemsTry;
                if (int.TryParse(model.Value, out gemsTry))
                {
                    gemsAward += gemsTry;
                }
                else
                {
                    Logger.LogError("Bad model value in droprable " + model.Value + " type = ", model.Type);
                }
                break;

            case "Parcel":
                parcels.Add(new ParcelModel { ContainerName = model.Value, count = model.Amount });
                break;

            case "Ticket":
                // The ticket kind comes from Value and the count from Amount. A parse failure logs
                // the entry and adds no ticket.
                TicketType type = TicketModel.ParseTicketType(model.Value);
                if (type == TicketType.FailedToParse)
                {
                    Logger.LogError("Bad model value in droprable " + model.Value + " type = ", model.Type);
                }
                else
                {
                    tickets.Add(new TicketModel { Count = model.Amount, Type = type });
                }
                break;

            case "XP":
                int xpTry;
                // Parsed the same way as Coins: the number is in Value, not Amount.
                if (int.TryParse(model.Value, out xpTry))
                {
                    xp += xpTry;
                }
                else
                {
                    Logger.LogError("Bad model value in droprable " + model.Value + " type = ", model.Type);
                }
                break;

            default:
                // Type strings are matched exactly and are case-sensitive. Anything else is logged
                // and ignored.
                Logger.LogError("Bad model type in droprable " + model.Type);
                break;
        }
    }

    /// <summary>
    /// Unlike drop entries, Value is already an integer and Subtype carries the name or kind, so
    /// nothing needs parsing except the ticket type.
    /// </summary>
    public void AddRewardModel(RewardModel reward)
    {
        switch (reward.Type)
        {
            case "Container":
                parcels.Add(new ParcelModel { ContainerName = reward.Subtype, count = reward.Value });
                break;

            case "Cash":
                // Only the Coins and Gems subtypes add anything. Any other Cash subtype is dropped
                // without a log.
                if (reward.Subtype == "Coins")
                {
                    coinsAward += reward.Value;
                }
                else if (reward.Subtype == "Gems")
                {
                    gemsAward += reward.Value;
                }
                break;

            case "Parcel":
                parcels.Add(new ParcelModel { ContainerName = reward.Subtype, count = reward.Value });
                break;

            case "Ticket":
                TicketType type = TicketModel.ParseTicketType(reward.Subtype);
                if (type == TicketType.FailedToParse)
                {
                    Logger.LogError("Bad model value in droprable " + reward.Type + " subtype = ", reward.Subtype);
                }
                else
                {
                    tickets.Add(new TicketModel { Count = reward.Value, Type = type });
                }
                break;

            case "XP":
                // The amount is added directly, with no check for negative values.
                xp += reward.Value;
                break;

            default:
                Logger.LogError("Bad model type in droprable " + reward.Type);
                break;
        }
    }
}
