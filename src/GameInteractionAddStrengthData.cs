/*
 * Mutable holder linking a consume category to the power and feeling amounts it adds; the
 * constructor only copies its arguments into public fields.
 */
using UnityEngine;

public class GameInteractionAddStrengthData 
{
    public GameConsumeCategory category;
    public int addPowerValue;
    public int addFeelingValue;

    public GameInteractionAddStrengthData(GameConsumeCategory pCategory, int pAddPower, int pAddFeeling)
    {
        category = pCategory;
        addPowerValue = pAddPower;
        addFeelingValue = pAddFeeling;
    }
}
