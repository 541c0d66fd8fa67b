/*
 * Groups enums that name achievement kinds, total-score metrics and card-score metrics. The class
 * itself has no fields or methods.
 */
using UnityEngine;

public class Achievement
{
    public enum type
    {
        totalScore,
        cardScore,
        cardScoreOfType,
        recipeCount,
        recipeCountOfType,
        countOfBonusCollected,
        recipeOfTypeWithPoints,
    }

    public enum totalScoreMetric
    {
        totalScore,
        totalRecipeScore,
        totalCardScore,
        totalBonus,
    }

    public enum cardScoreMetric
    {
        cardScore,
        cardBonusScore,
    }
}
