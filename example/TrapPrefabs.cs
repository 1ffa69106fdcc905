/*
 * Builds the Level scene's trap prefabs in code and fills each zone's trap list in GeneratorData
 * from them. All yields the traps one at a time: Root gives each trap a positioned,
 * trigger-collided root with its audio sources and Cooldown, then Part, Particles, Beams and Ring
 * add child parts and effects. Build then collects the traps by name and wraps the named ones in
 * TrapPrefab lists, where position in the list is what a level file refers to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Traps;
using B = Build;

// The trap prefabs of the Level scene (blank art) and each zone's list in GeneratorData. A level file names a trap by its
// index in the zone's list. The player's hit box spans y 0..10 at x -15: the parts tagged
// TrapHitBox (direct children of the trap) hurt on contact, the ones with a ParticleCollision hurt while touching.
public static class TrapPrefabs
{
    const string Hit = "TrapHitBox";

    public static void Build(GeneratorData data)
    {
        var p = new Dictionary<string, GameObject>();
        // Keyed by GameObject name, so every name All yields must be unique; a later trap with the
        // same name would replace the earlier one here.
        foreach (var t in All()) p[t.name] = t.gameObject;
        // A name that All never yields makes the dictionary lookup throw, so every name below must
        // match a built trap, e.g. "Laser3" from the Laser loop with n = 3 and "FireSpray4" from
        // the FireSpray loop with n = 4.
        List<TrapPrefab> L(params string[] names) => names.Select(n => new TrapPrefab { gameObject = p[n] }).ToList();
        // Several zones share one prefab (CircularSaw appears in blockA, sewage and factory); only
        // the order within each list decides the index a level file uses.
        data.blockATrapPrefabs = L("CircularSaw", "Spikes", "MovingSaw", "Laser1", "ElectricWire", "PendulumSaw");
        data.sewageTrapPrefabs = L("AcidCloud", "AcidSpray", "CircularSaw", "Spikes", "ElectricWire", "ChemicalCistern");
        data.garageTrapPrefabs = L("BurningPipe", "FireSpray2", "RotatingSaw", "MovingSaw", "Laser2", "FireHatch");
        data.blockBTrapPrefabs = L("Laser1", "Laser2", "FlashingLaser3", "TeslaCoils", "CircularReturningSaw", "LightningStrike");
        data.hospitalTrapPrefabs = L("ChemicalStrike", "AcidSpray", "ChemicalCistern", "Laser3", "MovingLightings", "Spikes");
        data.blockCTrapPrefabs = L("FlashingLaser4", "TeslaCoils", "MovingLightings", "PendulumSaw", "RotatingSaw", "CircularReturningSaw");
        data.boilerRoomTrapPrefabs = L("WallOfFire", "FireHatch", "BurningPipe", "FireStrike", "MovingFire2", "FireSpray3");
        // Quarry and factory lists hold seven traps and the checkpoint list eight; the other zones
        // hold six.
        data.quarryTrapPrefabs = L("RotatingSaw", "PendulumSaw", "MovingSaw", "FireStrike", "LightningStrike", "MovingFire3", "Spikes");
        data.factoryTrapPrefabs = L("FlashingLaser5", "FireSpray4", "MovingFire4", "ElectricWire", "TeslaCoils", "ChemicalStrike", "CircularSaw");
        data.checkpointTrapPrefabs = L("Laser3", "FlashingLaser5", "TeslaCoils", "WallOfFire", "AcidCloud", "CircularReturningSaw", "MovingLightings", "PendulumSaw");
    }

    static IEnumerable<Trap> All()
    {
        // Short local aliases keep each Root call on one line.
        const DamageType P = DamageType.Physical, T = DamageType.Thermal, E = DamageType.Electrical, C = DamageType.Chemical;
        const YAxis Bot = YAxis.Bottom, Top = YAxis.Top, Fill = YAxis.Fill;

        var cs = Root<CircularSaw>("CircularSaw", Bot, P, 1);
        // Slot gets no collider; only the saw carries a hit box.
        cs.slot = Part(cs, "Slot"); cs.sliding = Part(cs, "Saw", 0, 0, Box(3, 3), Hit); cs.hide = true;
        yield return cs;
        var crs = Root<CircularReturningSaw>("CircularReturningSaw", Bot, P, 1);
        crs.slot = Part(crs, "Slot"); crs.sliding = Part(crs, "Saw", 0, 0, Box(3, 3), Hit); crs.hide = true;
        yield return crs;
        var ms = Root<MovingSaw>("MovingSaw", Fill, P, 1, PushTrap.PushType.Tap);
        ms.saw = Part(ms, "Saw", 0, 0, Box(3, 3), Hit);
        yield return ms;
        var rs = Root<RotatingSaw>("RotatingSaw", Fill, P, 1, PushTrap.PushType.Tap);
        // With the root at Fill height (y 5), the saw starts 7 above it, at y 12 in the room.
        rs.saw = Part(rs, "Saw", 0, 7, Box(3, 3), Hit);
        yield return rs;
        var ps = Root<PendulumSaw>("PendulumSaw", Top, P, 1, PushTrap.PushType.Tap);
        // The root sits at Top (y 10), so the saw hangs 8 below it, at y 2.
        ps.saw = Part(ps, "Saw", 0, -8, Box(3, 3), Hit);
        yield return ps;
        // Root box Box(4, 2, 1) spans y 0..2 at floor level: the stepping area rather than the
        // default touch target.
        var sp = Root<Spikes>("Spikes", Bot, P, 2, PushTrap.PushType.Hold, Box(4, 2, 1));
        // The spikes start 3 below the root, under the floor, with their tagged hit box; the
        // platform's box is untagged and does no harm.
        sp.platform = Part(sp, "Platform", 0, 0, Box(4, 0.5f)); sp.spikes = Part(sp, "Spikes", 0, -3, Box(3, 2), Hit);
        yield return sp;

        // Produces Laser1, Laser2 and Laser3; Beams must run before any other child is added
        // because the beams are read by child index.
        for (int n = 1; n <= 3; n++)
        {
            var l = Root<Laser>("Laser" + n, Fill, T, 2, PushTrap.PushType.Tap);
            l.laserCount = n; l.clips = new AudioClip[1];
            Beams(l, n);
            yield return l;
        }
        // Produces FlashingLaser3 to FlashingLaser5, with three to five beams.
        for (int n = 3; n <= 5; n++)
        {
            var l = Root<FlashingLaser>("FlashingLaser" + n, Fill, T, 1, PushTrap.PushType.Tap);
            l.laserCount = n; l.clips = new AudioClip[1];
            Beams(l, n);
            yield return l;
        }
        for (int n = 2; n <= 4; n++)
        {
            var f = Root<FireSpray>("FireSpray" + n, Fill, T, 1, PushTrap.PushType.Tap);
            f.count = n; f.origin = Part(f, "Origin");
            // Jets go on a circle of radius 3 around the origin, so turning the origin turns every
            // jet with it.
            Ring(f, f.origin, n, 3, Box(3, 3));
            yield return f;
        }
        for (int n = 2; n <= 4; n++)
        {
            var f = Root<MovingFire>("MovingFire" + n, Fill, T, 1, PushTrap.PushType.Tap);
            f.count = n; f.fireOrigin = Part(f, "FireOrigin");
            // Jets are parented to FireOrigin, so sliding it moves all of them together.
            Ring(f, f.fireOrigin, n, 2, Box(2, 2));
            yield return f;
        }

        var wf = Root<WallOfFire>("WallOfFire", Bot, T, 3);
        // WaterOrigin is a child of the hose, so it moves when the hose slides.
        wf.sliding = Part(wf, "Hose"); wf.waterOrigin = Part(wf, "WaterOrigin", 0, 0, null, null, wf.sliding);
        // Water has no box and cannot hurt; the fire box Box(3, 10, 5) spans y 0..10 above the
        // Bottom root, the player's full height.
        wf.water = Particles(wf, "Water", 0, 0, null, null); wf.fire = Particles(wf, "Fire", 0, 0, Box(3, 10, 5), null);
        yield return wf;
        var fh = Root<FireHatch>("FireHatch", Bot, T, 2);
        fh.sliding = Part(fh, "Hatch"); fh.fire = Particles(fh, "Fire", 0, 0, Box(3, 10, 5), null);
        yield return fh;
        var bp = Root<BurningPipe>("BurningPipe", Top, T, 1, PushTrap.PushType.Hold);
        // Box(2, 10, -5) under a Top root (y 10) spans local y -10..0, which is room y 0..10.
        bp.valve = Part(bp, "Valve"); bp.fire = Particles(bp, "Fire", 0, 0, Box(2, 10, -5), null);
        yield return bp;

        var fs = Root<FireStrike>("FireStrike", Bot, T, 2, PushTrap.PushType.Hold, Box(4, 2, 1));
        fs.platform = Part(fs, "Platform", 0, 0, Box(4, 0.5f)); fs.particle = Particles(fs, "Strike", 0, 0, Box(2, 6, 3), Hit);
        // The strike's collider is cached so the trap can switch it; it carries the TrapHitBox
        // tag, so it hurts on contact.
        fs.particleCollider = fs.particle.GetComponent<Collider>();
        yield return fs;
        var ls = Root<LightningStrike>("LightningStrike", Bot, E, 2, PushTrap.PushType.Hold, Box(4, 2, 1));
        ls.platform = Part(ls, "Platform", 0, 0, Box(4, 0.5f)); ls.particle = Particles(ls, "Strike", 0, 0, Box(2, 6, 3), Hit);
        ls.particleCollider = ls.particle.GetComponent<Collider>();
        yield return ls;
        var chs = Root<ChemicalStrike>("ChemicalStrike", Bot, C, 2, PushTrap.PushType.Hold, Box(4, 2, 1));
        chs.platform = Part(chs, "Platform", 0, 0, Box(4, 0.5f)); chs.particle = Particles(chs, "Strike", 0, 0, Box(2, 6, 3), Hit);
        chs.particleCollider = chs.particle.GetComponent<Collider>();
        yield return chs;

        var ew = Root<ElectricWire>("ElectricWire", Fill, E, 2, PushTrap.PushType.Tap);
        // Box(1, 10) centred on a Fill root (y 5) covers room y 0..10.
        ew.electric = Particles(ew, "Electric", 0, 0, Box(1, 10), Hit); ew.electricCollider = ew.electric.GetComponent<Collider>();
        // Green and Red get only a SpriteRenderer, no collider.
        ew.green = Part(ew, "Green").gameObject.AddComponent<SpriteRenderer>(); ew.red = Part(ew, "Red").gameObject.AddComponent<SpriteRenderer>();
        yield return ew;
        // The trap's own collider is the coils' arc: it hurts while the player is in it.
        var tc = Root<TeslaCoils>("TeslaCoils", Fill, E, 1, PushTrap.PushType.Hold, Box(6, 10));
        tc.coll = tc.GetComponent<Collider>(); tc.gameObject.AddComponent<ParticleCollision>().trap = tc;
        // The coils stand 4 to either side of centre, inside the 6-wide arc box; their colliders
        // carry neither a tag nor a ParticleCollision.
        tc.coil1 = Part(tc, "Coil1", -4, 0, Box(1.5f, 10)).GetComponent<Collider>();
        tc.coil2 = Part(tc, "Coil2", 4, 0, Box(1.5f, 10)).GetComponent<Collider>();
        tc.lighting = Particles(tc, "Lightning", 0, 0, null, null);
        yield return tc;
        var ml = Root<MovingLightings>("MovingLightings", Fill, E, 1, PushTrap.PushType.Tap);
        // Untagged boxes get a ParticleCollision from Particles, so each lightning hurts while
        // touched; its transform and collider are cached for the trap.
        ml.particle1 = Particles(ml, "Lightning1", 0, 0, Box(4, 1), null); ml.lighting1 = ml.particle1.transform; ml.col1 = ml.particle1.GetComponent<Collider>();
        ml.particle2 = Particles(ml, "Lightning2", 0, 0, Box(4, 1), null); ml.lighting2 = ml.particle2.transform; ml.col2 = ml.particle2.GetComponent<Collider>();
        yield return ml;

        var ac = Root<AcidCloud>("AcidCloud", Fill, C, 1);
        // Sliding is the acid's own transform, so moving it moves the hurting cloud itself.
        ac.acid = Particles(ac, "Acid", 0, 0, Box(4, 10), null); ac.sliding = ac.acid.transform;
        yield return ac;
        var asp = Root<AcidSpray>("AcidSpray", Top, C, 2, PushTrap.PushType.Tap);
        asp.valve = Part(asp, "Valve"); asp.acid = Particles(asp, "Acid", 0, 0, Box(2, 10, -5), null);
        yield return asp;
        // At rest the cistern is tipped (45°) and pours; a swipe rights it.
        var cc = Root<ChemicalCistern>("ChemicalCistern", Top, C, 2);
        cc.sliding = Part(cc, "Cistern"); cc.sliding.localRotation = Quaternion.Euler(0, 0, 45);
        // AcidOrigin is a child of the tipped cistern, so it turns with it.
        cc.acidOrigin = Part(cc, "AcidOrigin", 0, 0, null, null, cc.sliding);
        cc.acid = Particles(cc, "Acid", 0, 0, Box(2, 10, -5), null); cc.acidCollider = cc.acid.GetComponent<Collider>();
        yield return cc;
    }

    // The trap's root: its collider (the touch target, or the stepping area), the trap, its audio sources and its cooldown.
    static T Root<T>(string name, YAxis y, DamageType damage, int audios, PushTrap.PushType push = PushTrap.PushType.Tap, Vector3? box = null) where T : Trap
    {
        var g = Host.Prefab(name);
        // Bottom gives y 0, Fill 5 and Top 10, matching the ends and middle of the player's 0..10
        // span.
        g.transform.localPosition = new Vector3(0, y == YAxis.Top ? 10 : y == YAxis.Fill ? 5 : 0, 0);
        // Without a box the root gets a 2 by 2 touch target centred on itself.
        Collide(g, box ?? Box(2, 2));
        var t = g.AddComponent<T>();
        t.yAxis = y;
        t.damageType = damage;
        t.audios = new AudioSource[audios];
        // The audios count sets how many AudioSource components the root gets, e.g. 3 for
        // WallOfFire.
        for (int i = 0; i < audios; i++) t.audios[i] = g.AddComponent<AudioSource>();
        // PushType is stored only when T derives from PushTrap; for other traps the push argument
        // is ignored.
        if (t is PushTrap pt) pt.pushType = push;
        g.AddComponent<Cooldown>().trap = t;
        return t;
    }

    // A box (width, height, center y); z depth 2.
    static Vector3 Box(float w, float h, float cy = 0) => new Vector3(w, h, cy);

    static void Collide(GameObject g, Vector3 box)
    {
        var c = g.AddComponent<BoxCollider>();
        // A trigger, so hits are reported as overlaps rather than blocking movement.
        c.isTrigger = true;
        // Box's z is the centre y, so the depth is fixed here at 2.
        c.size = new Vector3(box.x, box.y, 2);
        c.center = new Vector3(0, box.z, 0);
    }

    static Transform Part(Trap t, string name, float x = 0, float y = 0, Vector3? box = null, string tag = null, Transform parent = null)
    {
        // Parts hang from the trap's root unless a parent is given, as for jets, WaterOrigin and
        // AcidOrigin.
        var g = B.Obj(name, parent ?? t.gameObject.transform, tag);
        g.transform.localPosition = new Vector3(x, y, 0);
        // With no box the part gets no collider and cannot be hit.
        if (box != null) Collide(g, box.Value);
        return g.transform;
    }

    // A particle effect; with a box it hurts: on contact (tag TrapHitBox) or while touching (ParticleCollision, trap.Damage()).
    static ParticleSystem Particles(Trap t, string name, float x, float y, Vector3? box, string tag, Transform parent = null)
    {
        var ps = Part(t, name, x, y, box, tag, parent).gameObject.AddComponent<ParticleSystem>();
        // A tagged box hurts on contact, so it gets no ParticleCollision; an untagged box gets one
        // bound to this trap.
        if (box != null && tag == null) ps.gameObject.AddComponent<ParticleCollision>().trap = t;
        return ps;
    }

    // Laser beams floor to ceiling, 4 apart: the trap's first children (Laser/FlashingLaser read GetChild(i)).
    static void Beams(Trap t, int n)
    {
        for (int i = 0; i < n; i++)
        {
            // Beams are centred on x 0: for n = 3 they sit at -4, 0 and 4; for n = 2 at -2 and 2.
            var ps = Particles(t, "Beam" + i, (i - (n - 1) / 2f) * 4, 0, Box(0.5f, 10), Hit);
            ps.gameObject.AddComponent<LineRenderer>();
        }
    }

    // n jets around an origin that turns (FireSpray) or slides (MovingFire).
    static void Ring(Trap t, Transform origin, int n, float r, Vector3 box)
    {
        for (int i = 0; i < n; i++)
        {
            // Evenly spaced angles: for n = 4 and r = 3 the jets sit at (3, 0), (0, 3), (-3, 0)
            // and (0, -3).
            float a = i * 2 * Mathf.PI / n;
            Particles(t, "Jet" + i, r * Mathf.Cos(a), r * Mathf.Sin(a), box, null, origin);
        }
    }
}
