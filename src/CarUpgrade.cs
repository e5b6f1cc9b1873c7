using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity saves these public fields.
/// </summary>
[Serializable]
public class CarUpgrade
{
    /// <summary>
    /// New upgrades default to the engine type.
    /// </summary>
    public UpgradeType type = UpgradeType.ENGINE;

    // Цена улучшения
    public int price;

    // Значение улучшения
    public float value;

    // Вес детали
    public float weight;

    // Куплена ли
    public bool owned;

    // Установлена ли на автомобиль
    public bool equipped;
}
