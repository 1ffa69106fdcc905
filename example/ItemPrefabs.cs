/*
 * Builds every item prefab the scenes use and returns them grouped in one ItemPrefabs. The plain
 * wearables and their crafted versions come from a tier formula, the premium wearables come from
 * the Premiums table with two abilities each, and the consumables are numbered in the order they
 * are added. Schemes, one case per zone and the outfits follow. Each prefab object comes from
 * Host.Prefab and gets its component, data object and ability components filled in here. Cases
 * refer to wearables, schemes, the picklock and a cash prefab made earlier in the same call, so
 * the blocks in Build have to stay in this order.
 */
using System.Collections.Generic;
using UnityEngine;

// The item prefab assets the scenes hold (blank art), in plain numbers. Prefab names are the language keys.
public class ItemPrefabs
{
    public List<WearablePrefab> wearables;          // 16 plain wearables, ids 0..15
    public List<WearablePrefab> craftedWearables;   // their 16 improved versions
    public List<PremiumWearablePrefab> premiumWearables; // ids 16..
    public List<ConsumablePrefab> consumables;      // index 23 = revival potion, 22 = picklock pack
    public List<CasePrefab> cases;                  // one per zone (10)
    /// <summary>
    /// Three schemes, one per row of the Schemes table, with ids 0, 1 and 2.
    /// </summary>
    public List<SchemePrefab> schemes;
    public List<OutfitPrefab> outfits;              // index 0 = default outfit
    public PicklockPrefab picklock;                 // what a case gives when it gives no item, crystals or scheme

    // Wearable i: tier i / 4, main resist i % 4 (Physical, Thermal, Electrical, Chemical).
    static readonly string[] WearableNames = {
        "Jacket", "FireApron", "RubberCoat", "RainCoat", "Vest", "AsbestosCoat", "InsulatedSuit", "ChemApron",
        "ArmoredVest", "FireSuit", "DielectricSuit", "HazmatSuit", "HeavyArmor", "HeatShield", "FaradaySuit", "GasProofSuit" };

    // name, price, value (crystals back), adaptive, resists (phys, therm, elec, chem)
    static readonly (string name, int price, int value, bool adaptive, float[] res)[] Premiums = {
        ("PrototypeSuit", 150, 50, true, new float[] { 15, 15, 15, 15 }),
        ("GuardianArmor", 200, 70, false, new float[] { 40, 30, 30, 30 }),
        ("PhantomCloak", 250, 80, true, new float[] { 20, 20, 25, 25 }),
        ("BerserkerSuit", 300, 100, false, new float[] { 50, 40, 40, 40 }) };

    static readonly string[] ResistTiers = { "Small", "Medium", "Large" };
    static readonly string[] ResistTypes = { "Physical", "Thermal", "Electrical", "Chemical" };

    /// <summary>
    /// Columns are name, chance and price; the chance goes 0.25, 0.5, 1 from basic to master.
    /// </summary>
    static readonly (string name, float chance, int price)[] Schemes = {
        ("SchemeBasic", 0.25f, 10), ("SchemeAdvanced", 0.5f, 25), ("SchemeMaster", 1f, 50) };

    /// <summary>
    /// Outfit columns are name, price and glow colour; the glow is used for both GlowColor and
    /// StreaksColor.
    /// </summary>
    static readonly (string name, int price, Color glow)[] Outfits = {
        ("OutfitDefault", 0, new Color(0.36f, 0.38f, 0.39f)), ("OutfitPrisoner", 50, new Color(1f, 0.5f, 0f)),
        ("OutfitWorker", 80, new Color(1f, 0.9f, 0.1f)), ("OutfitScientist", 120, new Color(0.2f, 0.8f, 1f)) };

    public static ItemPrefabs Build()
    {
        var p = new ItemPrefabs
        {
            wearables = new List<WearablePrefab>(), craftedWearables = new List<WearablePrefab>(),
            premiumWearables = new List<PremiumWearablePrefab>(), consumables = new List<ConsumablePrefab>(),
            cases = new List<CasePrefab>(), schemes = new List<SchemePrefab>(),
            outfits = new List<OutfitPrefab>()
        };

        // The loop runs once per entry of WearableNames. Plain and crafted versions are added in
        // the same pass, so index i names the same wearable in both lists.
        for (int i = 0; i < 16; i++)
        {
            p.wearables.Add(Wearable(i, false));
            p.craftedWearables.Add(Wearable(i, true));
        }

        for (int i = 0; i < Premiums.Length; i++)
        {
            var d = Premiums[i];
            var w = Host.Prefab(d.name).AddComponent<PremiumWearablePrefab>();
            // The curve rises linearly from 1 at x 0 to 2.5 at x 9, while plain wearables use a
            // curve that reaches 3.
            w.multiplierCurve = AnimationCurve.Linear(0, 1, 9, 2.5f);
            // Premium ids follow the 16 plain ids: 16, 17, 18, 19. The glow's green channel rises
            // by 0.2 per entry, giving 0.2, 0.4, 0.6 and 0.8.
            w.wearable = new Wearable
            {
                id = 16 + i, price = d.price, value = d.value, adaptive = d.adaptive,
                physicalResist = d.res[0], thermalResist = d.res[1], electricalResist = d.res[2], chemicalResist = d.res[3],
                Mesh = new Mesh { name = d.name }, GlowColor = new Color(0.8f, 0.2f + 0.2f * i, 1f), StreaksColor = Color.white
            };
            // One ability used from the backpack (timed) and one always on (passive).
            Ability timed, passive;
            // Only indices 0 to 2 have their own case, so with four premiums only the fourth takes
            // the default.
            switch (i)
            {
                case 0:
                    // Ab takes the cooldown and then the duration: 30 and 1 here. The cast reaches
                    // the Healability field that Ab's Ability return type hides.
                    timed = Ab<Healability>(w, 0, "Heal", 30, 1); ((Healability)timed).health = 30;
                    // A passive has cooldown 0 and infinite duration, so its effect never runs
                    // out.
                    passive = Ab<Evasionability>(w, 1, "Evasion", 0, float.PositiveInfinity); ((Evasionability)passive).chance = 0.1f;
                    break;
                case 1:
                    timed = Ab<Invulnerability>(w, 0, "Invulnerability", 45, 5);
                    passive = Ab<Resistability>(w, 1, "ResistAll", 0, float.PositiveInfinity);
                    // The chained assignment gives all four resist fields 5.
                    var r = (Resistability)passive; r.physical = r.thermal = r.electrical = r.chemical = 5;
                    break;
                case 2:
                    timed = Ab<Ghostability>(w, 0, "Ghost", 60, 4);
                    passive = Ab<Damageability>(w, 1, "Damage", 0, float.PositiveInfinity); ((Damageability)passive).multiplier = 0.9f;
                    break;
                default:
                    timed = Ab<Adrenalinability>(w, 0, "Adrenalin", 40, 8);
                    passive = Ab<Evasionability>(w, 1, "Evasion", 0, float.PositiveInfinity); ((Evasionability)passive).chance = 0.15f;
                    break;
            }
            // The array order, timed then passive, matches the index passed to Ab, which names the
            // children Ability_0 and Ability_1.
            w.wearable.ability = new[] { timed, passive };
            p.premiumWearables.Add(w);
        }

        // Consumables 0..14: health, then a resist potion per damage type, each Small/Medium/Large.
        for (int t = 0; t < 3; t++)
        {
            // For t 0, 1, 2, health is 25 << t (25, 50, 100), price is 5, 10, 15, cooldown is 10,
            // 20, 30, and duration is 1. This gives ids 0 to 2.
            Effect<Healability>(Consumable(p, "HealthPotion" + ResistTiers[t], 5 + 5 * t), "Heal", 10 + 10 * t, 1).health = 25 << t;
        }
        for (int k = 0; k < 4; k++)
            for (int t = 0; t < 3; t++)
            {
                // Names follow the pattern type + "Shield" + tier, for example
                // PhysicalShieldLarge. Prices are 5, 10, 15, cooldown is always 20 and durations
                // are 10, 15, 20. This gives ids 3 to 14.
                var r = Effect<Resistability>(Consumable(p, ResistTypes[k] + "Shield" + ResistTiers[t], 5 + 5 * t), "Resist" + ResistTypes[k], 20, 10 + 5 * t);
                // The value v (20, 40, 60) goes only into the field of type k; the other three
                // resists keep their default.
                float v = 20 + 20 * t;
                if (k == 0) r.physical = v; else if (k == 1) r.thermal = v; else if (k == 2) r.electrical = v; else r.chemical = v;
            }
        // 15..17 adrenalin; 18..21 single potions; 22 picklock pack; 23 revival potion.
        for (int t = 0; t < 3; t++)
            Effect<Adrenalinability>(Consumable(p, "Adrenalin" + ResistTiers[t], 8 + 7 * t), "Adrenalin", 30, 5 + 5 * t);
        // The adrenalin loop above priced its three at 8, 15, 22 with durations 5, 10, 15, so this
        // potion takes id 18.
        Effect<Invulnerability>(Consumable(p, "InvulnerabilityPotion", 30), "Invulnerability", 60, 5);
        Effect<Evasionability>(Consumable(p, "EvasionPotion", 20), "Evasion", 40, 10).chance = 0.3f;
        Effect<Damageability>(Consumable(p, "ArmorPotion", 20), "Damage", 40, 10).multiplier = 0.5f;
        Effect<Ghostability>(Consumable(p, "GhostPotion", 25), "Ghost", 60, 4);
        // A null type gives empty sameTypes and globalCooldown arrays in Effect, so the pack
        // shares a cooldown with nothing. It grants 10 picklocks.
        Effect<Picklockability>(Consumable(p, "PicklockPack", 15), null, 1, 1).count = 10;
        // The revival potion is a Ghostability with cooldown 1 and duration 3; as the 24th
        // Consumable call, it gets id 23.
        Effect<Ghostability>(Consumable(p, "RevivalPotion", 60), "Ghost", 1, 3);

        for (int i = 0; i < Schemes.Length; i++)
        {
            var s = Host.Prefab(Schemes[i].name).AddComponent<SchemePrefab>();
            // Scheme is built with its copy constructor from a blank instance made by Empty, and
            // the object initializer then sets id, chance and price.
            s.scheme = new Scheme(Empty<Scheme>()) { id = i, chance = Schemes[i].chance, price = Schemes[i].price };
            p.schemes.Add(s);
        }

        // A single cash prefab with count 1 is shared by every case; it is not kept in a field of
        // ItemPrefabs.
        var cashPrefab = Host.Prefab("CashCrystals").AddComponent<CashPrefab>();
        cashPrefab.cash = new Cash { count = 1 };
        p.picklock = Host.Prefab("PicklockItem").AddComponent<PicklockPrefab>();
        p.picklock.picklock = new Picklock { count = 1 };

        // Case of zone z: four wearables of its tier band (0..3 in zone 0 up to 12..15 in zone 9), chances sum 50 (%).
        for (int z = 0; z < SLManager.ZONE_COUNT; z++)
        {
            var cp = Host.Prefab("Case_" + (ZoneType)z).AddComponent<CasePrefab>();
            // Integer division spreads the bands: z 0 gives 0, z 4 gives 5, z 8 gives 10 and z 9
            // gives 12. first + 3 therefore never passes 15.
            int first = z * 12 / 9;
            // Security rises by 0.05 per zone, from 0.1 in zone 0 to 0.55 in zone 9.
            cp.security = 0.1f + 0.05f * z;
            var c = cp._case = Empty<Case>(); // Case has only a copy constructor: made as the deserializer would
            c.id = z; c.price = 10 + 5 * z;
            c.itemPrefabs = new[] { p.wearables[first], p.wearables[first + 1], p.wearables[first + 2], p.wearables[first + 3] };
            // Each chance pairs by index with itemPrefabs, so the zone's lowest wearable is the
            // most likely.
            c.itemsChances = new[] { 20, 15, 10, 5 };
            // The scheme index is z * 3 / 10: zones 0 to 3 get the basic scheme, 4 to 6 the
            // advanced one and 7 to 9 the master one.
            c.picklock = p.picklock; c.cash = cashPrefab; c.scheme = p.schemes[z * Schemes.Length / SLManager.ZONE_COUNT];
            // The scheme chance grows by 2 per zone, from 20 to 38.
            c.cashChance = 40; c.schemeChance = 20 + 2 * z;
            // Integer division keeps min below max: zone 0 gives 1 to 4, zone 9 gives 4 to 8.
            c.picklockMinValue = 1 + z / 3; c.picklockMaxValue = 4 + z / 2;
            // Crystal ranges run from 1 to 5 in zone 0 up to 10 to 23 in zone 9.
            c.cashMinValue = 1 + z; c.cashMaxValue = 5 + 2 * z;
            c.SetPRD(); // CasePrefab.Start does it again in a scene; an asset case opens right too
            p.cases.Add(cp);
        }

        for (int i = 0; i < Outfits.Length; i++)
        {
            var o = Host.Prefab(Outfits[i].name).AddComponent<OutfitPrefab>();
            // Outfit ids are 0 for the default and then 101, 102, 103.
            o.outfit = new Outfit { id = i == 0 ? 0 : 100 + i, price = Outfits[i].price, Mesh = new Mesh { name = Outfits[i].name }, GlowColor = Outfits[i].glow, StreaksColor = Outfits[i].glow };
            p.outfits.Add(o);
        }
        return p;
    }

    static WearablePrefab Wearable(int i, bool crafted)
    {
        // For example, i 9 gives tier 2 and main 1, which is a Thermal piece of the third tier.
        int tier = i / 4, main = i % 4;
        var w = Host.Prefab(WearableNames[i]).AddComponent<WearablePrefab>();
        // The main resist and the others, raised by tier; the improved version has half as much again.
        float k = crafted ? 1.5f : 1f;
        // The int casts truncate. For tier 2, the main resist is 26 to 40 plain and 39 to 60
        // crafted; the others are 4 to 11 plain and 6 to 16 crafted, since 16.5 drops to 16.
        int mainMin = (int)((10 + 8 * tier) * k), mainMax = (int)((20 + 10 * tier) * k);
        int otherMin = (int)(2 * tier * k), otherMax = (int)((5 + 3 * tier) * k);
        var min = new int[4]; var max = new int[4];
        // Slot j follows the order physical, thermal, electrical, chemical, which matches main's
        // numbering and the four field pairs below.
        for (int j = 0; j < 4; j++) { min[j] = j == main ? mainMin : otherMin; max[j] = j == main ? mainMax : otherMax; }
        w.physResistMin = min[0]; w.physResistMax = max[0];
        w.fireResistMin = min[1]; w.fireResistMax = max[1];
        w.elecResistMin = min[2]; w.elecResistMax = max[2];
        w.chemResistMin = min[3]; w.chemResistMax = max[3];
        w.multiplierCurve = AnimationCurve.Linear(0, 1, 9, 3);
        // Price and value double when crafted: tier 2 gives 50/14 plain and 100/28 crafted. Each
        // fixed resist is the integer midpoint of its range, for example (26 + 40) / 2 = 33.
        w.wearable = new Wearable
        {
            id = i, crafted = crafted, price = (20 + 15 * tier) * (crafted ? 2 : 1), value = (6 + 4 * tier) * (crafted ? 2 : 1),
            physicalResist = (min[0] + max[0]) / 2, thermalResist = (min[1] + max[1]) / 2,
            electricalResist = (min[2] + max[2]) / 2, chemicalResist = (min[3] + max[3]) / 2,
            ability = new Ability[0], Mesh = new Mesh { name = WearableNames[i] },
            GlowColor = new Color(main == 1 ? 1f : 0.3f, main == 2 ? 1f : 0.3f, main == 3 ? 1f : 0.3f), StreaksColor = Color.white
        };
        return w;
    }

    // A wearable's ability sits on its own child object (the code renames ability objects).
    static T Ab<T>(PremiumWearablePrefab w, int index, string type, float cooldown, float duration) where T : Ability
    {
        // The global:: prefix is needed because, inside ItemPrefabs, the name Build refers to the
        // static method ItemPrefabs.Build and not to the Build class.
        var a = global::Build.Add<T>("Ability_" + index, w.transform);
        // Each ability replaces only its own type and shares a global cooldown with nothing.
        a.type = type; a.sameTypes = new[] { type }; a.globalCooldown = new string[0];
        a.cooldown = cooldown; a.duration = duration;
        return a;
    }

    static ConsumablePrefab Consumable(ItemPrefabs p, string name, int price)
    {
        var c = Host.Prefab(name).AddComponent<ConsumablePrefab>();
        // The id is the current count, so ids equal list indexes and the order of calls in Build
        // fixes the numbering (22 for the picklock pack, 23 for the revival potion).
        c.consumable = new Consumable { id = p.consumables.Count, price = price };
        p.consumables.Add(c);
        return c;
    }

    // A consumable's ability sits on the prefab object itself (ConsumablePrefab.Start reads GetComponent<Ability>()).
    // Potions of one type replace each other's effect and share a cooldown.
    static T Effect<T>(ConsumablePrefab c, string type, float cooldown, float duration) where T : Ability
    {
        var a = c.gameObject.AddComponent<T>();
        a.type = type;
        // Only the picklock pack passes a null type, which leaves both lists empty.
        a.sameTypes = type == null ? new string[0] : new[] { type };
        a.globalCooldown = type == null ? new string[0] : new[] { type };
        a.cooldown = cooldown; a.duration = duration;
        // Each consumable keeps one ability; it is the one from the last Effect call on that
        // prefab.
        c.consumable.ability = a;
        return a;
    }

    /// <summary>
    /// GetUninitializedObject creates the instance without running any constructor, so every field
    /// is left at its default value.
    /// </summary>
    static T Empty<T>() where T : class => (T)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(T));
}
