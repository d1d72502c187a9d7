using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// When mega packs show: pack i opens once openLevels[i] levels are won, then stays for its
/// AddDate hours in the shop config, or until it is bought.
/// </summary>
public class SCRShowMegapacks : ScriptableObject
{
    public List<int> openLevels = new List<int>();

    /// <summary>
    /// Indices of the packs on show now. A pack's timer starts the first time it qualifies.
    /// </summary>
    public List<int> GetShowMegapack(int countWonLevels)
    {
        List<SCRShopMagazine.PurchasesBase> packs = ConfigLoader.NewShop.values.Find(w => w.typeBuy == SCRShopMagazine.eTypePurchases.MegaPack).values;
        ProgressCokies.ProgressGame game = ProgressCokies.progressGame;
        // The saved lists start empty after a reset, so they are grown to one entry per pack.
        while (game.buyMegaPacks.Count < packs.Count) game.buyMegaPacks.Add(false);
        while (game.ActiveMegapacks.Count < packs.Count) game.ActiveMegapacks.Add(false);
        while (game.TimeCloseMegaPack.Count < packs.Count) game.TimeCloseMegaPack.Add(DateTime.UtcNow);
        while (game.showTapMegapack.Count < packs.Count) game.showTapMegapack.Add(false);
        while (game.showWindowMegapack.Count < packs.Count) game.showWindowMegapack.Add(false);

        List<int> show = new List<int>();
        for (int i = 0; i < packs.Count && i < openLevels.Count; i++)
        {
            if (countWonLevels < openLevels[i] || game.buyMegaPacks[i])
            {
                continue;
            }
            if (!game.ActiveMegapacks[i])
            {
                game.ActiveMegapacks[i] = true;
                game.TimeCloseMegaPack[i] = DateTime.UtcNow.AddHours(packs[i].AddDate);
            }
            if (game.TimeCloseMegaPack[i] > DateTime.UtcNow)
            {
                show.Add(i);
            }
        }
        return show;
    }

    /// <summary>
    /// True while a pack on show has not been seen in the shop yet.
    /// </summary>
    public bool GetActiveMarkerShop()
    {
        return GetShowMegapack(ProgressCokies.levels.CountWonLevels).Exists(i => !ProgressCokies.progressGame.showTapMegapack[i]);
    }

    /// <summary>
    /// True while any pack is on show.
    /// </summary>
    public bool GetActiveUpperMarker()
    {
        return GetShowMegapack(ProgressCokies.levels.CountWonLevels).Count > 0;
    }

    /// <summary>
    /// True while a pack on show has not had its offer window yet.
    /// </summary>
    public bool GetActiveWindow()
    {
        return GetShowMegapack(ProgressCokies.levels.CountWonLevels).Exists(i => !ProgressCokies.progressGame.showWindowMegapack[i]);
    }

    public void SetActiveWindow()
    {
        foreach (int i in GetShowMegapack(ProgressCokies.levels.CountWonLevels))
        {
            ProgressCokies.progressGame.showWindowMegapack[i] = true;
        }
    }
}
