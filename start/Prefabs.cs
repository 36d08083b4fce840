// The prefab templates the code instantiates by name, as the editor would have saved them: ResourceManager's
// list (in the index order of ResourceManager.cs), PrefabStorage's items, the in-game effects pool (every name of
// SpawnStringIngameEffect) and SoundManager's clips (key order of BGMPlayer and SFXPlayer). Art and sound are blank
// placeholders named after what they stand for. All are assets (EngineHost.creatingAssets): never updated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DorteRia;
using PathologicalGames;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRiaStart
{
    public static class Prefabs
    {
        /// <summary>
        /// Templates by name, filled lazily by Get so each name is made at most once per Build;
        /// Build replaces the dictionary, so templates from an earlier Build are never returned
        /// again.
        /// </summary>
        public static Dictionary<string, GameObject> byName;
        /// <summary>
        /// One template per name ResourceManager registers, at that name's index, so
        /// resourceList[i] is what index i denotes there.
        /// </summary>
        public static GameObject[] resourceList;        // ResourceManager.arrResouce
        public static AudioClip[] bgm, sfx;              // SoundManager.arrBGM / arrSFX
        public static List<PrefabStorage.PrefabStorageItem> storageItems;
        public static Sprite[] clearConditionIcons, lobbyBackgrounds;   // CommonResource
        public static Font font;

        /// <summary>
        /// EPISODES sizes lobbyBackgrounds; FURNITURE_SLOTS is the slot count of every Trailer room
        /// template.
        /// </summary>
        public const int EPISODES = 3, FURNITURE_SLOTS = 12;

        public static void Build()
        {
            // The dictionary must exist before the Kit.Asset block, since every Get in it reads
            // and writes byName; a Get before Build fails on the null dictionary.
            byName = new Dictionary<string, GameObject>();
            Kit.Asset(() =>
            {
                // Keys gives the registered names in index order; each is built through Get, so a
                // name also reached elsewhere shares one template.
                List<string> rm = Keys(typeof(ResourceManager), "SetResourceList");
                resourceList = new GameObject[rm.Count];
                for (int i = 0; i < rm.Count; i++) resourceList[i] = Get(rm[i]);

                storageItems = new List<PrefabStorage.PrefabStorageItem>();
                // Each member's name is also its template name, built by Make like any other name;
                // every item gets the category Ingame.
                foreach (PrefabStorageType t in Enum.GetValues(typeof(PrefabStorageType)))
                    storageItems.Add(new PrefabStorage.PrefabStorageItem { item = Get(t.ToString()), type = t, category = "Ingame" });

                // The clip arrays follow each player's index order, so bgm[i] and sfx[i] match the
                // index that player registered for that name.
                bgm = Clips(Keys(typeof(BGMPlayer), "SetResourceList"));
                sfx = Clips(Keys(typeof(SFXPlayer), "SetResourceList"));
                return 0;
            });

            var icons = new List<Sprite>();
            // Icons are indexed by the enum's numeric value and the list is padded with nulls up
            // to it: with values 0, 1 and 3 the array has four slots and slot 2 stays null. A
            // value met twice keeps its first sprite.
            foreach (BoardIngredient b in Enum.GetValues(typeof(BoardIngredient)))
            {
                while (icons.Count <= (int)b) icons.Add(null);
                if (icons[(int)b] == null) icons[(int)b] = new Sprite("goal_" + b);
            }
            clearConditionIcons = icons.ToArray();
            lobbyBackgrounds = new Sprite[EPISODES];
            // Background names are one-based: i = 0 gives lobby_bg_1, and the last of three gives
            // lobby_bg_3.
            for (int i = 0; i < EPISODES; i++) lobbyBackgrounds[i] = new Sprite("lobby_bg_" + (i + 1));
            font = new Font("Arial");
        }

        /// <summary>The template of that name, made on first use.</summary>
        public static GameObject Get(string name)
        {
            // Make can itself call Get (Pool, Trailer), and those nested templates are cached
            // before the outer name is stored; the outer one goes in only once Make returns.
            if (!byName.TryGetValue(name, out GameObject go))
                byName[name] = go = Kit.Asset(() => Make(name));
            return go;
        }

        // The names a script registers in its private name -> index table, in index order.
        static List<string> Keys(Type script, string method)
        {
            // A throwaway holder hosts the script just long enough for its table to be read, and
            // it is destroyed before returning.
            GameObject holder = new GameObject("holder");
            Component c = holder.AddComponent(script);   // an asset: no Awake
            // The registering method is found whether or not it is public and is called with no
            // arguments; it fills the table read next.
            script.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(c, null);
            FieldInfo f = null;
            // GetField with NonPublic does not see private fields declared on a base class, so the
            // search walks up the chain until the field turns up.
            for (Type t = script; f == null && t != null; t = t.BaseType)
                f = t.GetField("_dicResource", BindingFlags.Instance | BindingFlags.NonPublic);
            List<string> keys = Kit.KeysByIndex((IDictionary)f.GetValue(c));
            UnityEngine.Object.DestroyImmediate(holder);
            return keys;
        }

        static AudioClip[] Clips(List<string> names)
        {
            var clips = new AudioClip[names.Count];
            for (int i = 0; i < names.Count; i++) clips[i] = new AudioClip(names[i], 1f);
            return clips;
        }

        /// <summary>
        /// Assembly.GetType gives null for a name with no DorteRia type, and Make's popup check
        /// relies on that.
        /// </summary>
        static Type GameType(string name) => Kit.GameAssembly.GetType("DorteRia." + name);

        // ---------------------------------------------------------------- one template by name
        static GameObject Make(string name)
        {
            // Exact names are matched first, then prefixes, then popup types, then an empty
            // object. So "Box" gets the Box script, while any longer name starting with Box gets
            // only a SpriteRenderer with its own sprite.
            switch (name)
            {
                case "Cell":
                {
                    GameObject go = Kit.Go(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Cell), typeof(MatchAnalyzer), typeof(GravityReactor));
                    go.GetComponent<SpriteRenderer>().sprite = new Sprite("cell");
                    go.GetComponent<BoxCollider2D>().size = new Vector2(Board.cellSize, Board.cellSize);
                    return go;
                }
                case "ChipSelector": case "ConveyorPortal":
                    return Art(Kit.Go(name, null, typeof(SpriteRenderer)), name);
                case "Box": case "GrassTile": case "SpringJail":
                    return Kit.Go(name, null, GameType(name));     // the look comes from the pool, by level
                case "Biscuit":
                {
                    GameObject go = Kit.Go(name, null, typeof(Biscuit));
                    GameObject body = Kit.Go("body", go.transform);
                    Art(Kit.Go("left", body.transform, typeof(SpriteRenderer)), "biscuit_left");
                    Art(Kit.Go("right", body.transform, typeof(SpriteRenderer)), "biscuit_right");
                    go.GetComponent<Biscuit>().body = body;
                    return go;
                }
                case "Conveyor":
                {
                    GameObject go = Element(name, typeof(Conveyor));
                    // Index 0 is the straight sprite and index 1 the corner one.
                    go.GetComponent<Conveyor>().sprites = new[] { new Sprite("conveyor_straight"), new Sprite("conveyor_corner") };
                    return go;
                }
                case "ChipRed": case "ChipYellow": case "ChipGreen": case "ChipCyan": case "ChipBlue": case "ChipPurple":
                    return Element(name, typeof(ColorChip));
                case "RainbowBall": return Element(name, typeof(RainbowYarn));
                case "Firework1": return Element(name, typeof(Popper));
                case "Firework2": return Element(name, typeof(PopperPack));
                case "Firework3": return Element(name, typeof(RocketPack));
                // A C# type name cannot hold the space, so a lookup by this name would find
                // nothing; the VerticalBomb script is given directly.
                case "VerticalBomb 1": return Element(name, typeof(VerticalBomb));
                case "BringDownGoal": case "MovingCell": case "RotatingCell": case "ToyMouse": case "ToyBall":
                case "HorizontalBomb": case "VerticalBomb": case "RoundBomb":
                    return Element(name, GameType(name));
                case "Andy": case "Jennifer": case "Rio": case "Tony":
                    return Kit.Go(name, null, typeof(MeshRenderer), typeof(SkeletonAnimation));
                case "loading_curtain":
                    return Kit.Go(name, null, typeof(RectTransform), typeof(SkeletonGraphic));
                case "PoolIngameEffects": return Pool();
                case "SelectIcon": return SelectIcon();
                case "ClearCondition":
                {
                    GameObject go = Kit.Go(name, null, typeof(RectTransform), typeof(ClearCondition));
                    Kit.Fill(go);
                    return go;
                }
                case "ToastMessageLevelClear": return Toast(name, "Level Clear!");
                case "ToastMessageShuffle": return Toast(name, "Shuffle!");
            }
            // Level variants: the look of one level as a plain sprite, named exactly as asked.
            if (name.StartsWith("Box") || name.StartsWith("GrassTile") || name.StartsWith("SpringJail"))
                return Art(Kit.Go(name, null, typeof(SpriteRenderer)), name);     // the look of one level
            // Effect templates, which Pool collects by the names SpawnStringIngameEffect lists.
            if (name.StartsWith("eff_"))
                return Art(Kit.Go(name, null, typeof(SpriteRenderer), typeof(ParticleSystem)), name);
            if (name.StartsWith("Furniture_")) return Furniture(name);
            if (name.StartsWith("Trailer_")) return Trailer(name);
            Type popup = GameType(name);
            // Only a DorteRia type deriving from AbstractPopup makes a popup; a name with no type,
            // or with another type, falls through to an empty object.
            if (popup != null && typeof(AbstractPopup).IsAssignableFrom(popup)) return Popup(name, popup);
            // prefabs of the Container scene's own objects (built by Scenes), and unused ones
            return Kit.Go(name, null);
        }

        static GameObject Art(GameObject go, string sprite)
        {
            go.GetComponent<SpriteRenderer>().sprite = new Sprite(sprite);
            return go;
        }

        // a board element: the script on the root, its look on a child SpriteRenderer
        static GameObject Element(string name, Type script)
        {
            GameObject go = Kit.Go(name, null, script);
            Art(Kit.Go("sprite", go.transform, typeof(SpriteRenderer)), name);
            return go;
        }

        static GameObject Toast(string name, string text)
        {
            GameObject go = Kit.Go(name, null, typeof(RectTransform));
            Kit.Text("text", go.transform, text);
            return go;
        }

        static GameObject Pool()
        {
            // The effect names come from a private static int-to-name table. Sorting the keys adds
            // the prefabs in key order, so keys 3, 1, 2 give the effects of 1, 2, 3 whatever order
            // the dictionary enumerates them in.
            GameObject go = Kit.Go("PoolIngameEffects", null, typeof(SpawnPool));
            var names = (IDictionary)typeof(SpawnStringIngameEffect)
                .GetField("dicSpawnStringType", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var keys = new List<int>();
            foreach (int k in names.Keys) keys.Add(k);
            keys.Sort();
            foreach (int k in keys)
                go.GetComponent<SpawnPool>().prefabs.Add(Get((string)names[k]).transform);
            return go;
        }

        // A piece of furniture: variants A, B, C (the room shows one), each with its icon for the select board.
        static GameObject Furniture(string name)
        {
            GameObject go = Kit.Go(name, null, typeof(RectTransform), typeof(Animator));
            Kit.Go("ICON_CHECKER", go.transform, typeof(RectTransform));  // child 0: the room hides each variant's icon
            foreach (string v in new[] { "A", "B", "C" })
            {
                // Each variant is an Image named A, B or C, sized 200 by 150, with a child icon
                // tagged FT_Icon; the icon and its image are both sized 160 by 100. For
                // Furniture_X the sprites are Furniture_X_A and Furniture_X_A_icon.
                Image look = Kit.Image(v, go.transform);
                look.sprite = new Sprite(name + "_" + v);
                look.rectTransform.sizeDelta = new Vector2(200f, 150f);
                GameObject icon = Kit.Go("icon", look.transform, typeof(RectTransform));
                icon.tag = "FT_Icon";
                ((RectTransform)icon.transform).sizeDelta = new Vector2(160f, 100f);
                Image img = Kit.Image("image", icon.transform);
                img.sprite = new Sprite(name + "_" + v + "_icon");
                img.rectTransform.sizeDelta = new Vector2(160f, 100f);
            }
            return go;
        }

        static GameObject SelectIcon()
        {
            GameObject go = Kit.Go("SelectIcon", null, typeof(RectTransform), typeof(Animator), typeof(SelectIcon));
            SelectIcon icon = go.GetComponent<SelectIcon>();
            icon.typeList = new GameObject[2];      // index = SelectIconType - 1
            icon.typeList[0] = Kit.Go("type_FURNITURE", go.transform);
            icon.typeList[1] = Kit.Go("type_PAINT", go.transform);
            Kit.Fill(go);
            return go;
        }

        // The room of one episode: slots for the furniture and for the buy icons, named xxx_NN.
        static GameObject Trailer(string name)
        {
            GameObject go = Kit.Go(name, null, typeof(RectTransform), typeof(Canvas), typeof(Trailer));
            Trailer tr = go.GetComponent<Trailer>();
            tr.canvasTrailer = go.GetComponent<Canvas>();
            tr.btnReleaseIcon = Kit.Button("btnReleaseIcon", go.transform);    // the background, behind everything
            GameObject room = Kit.Go("room", go.transform, typeof(RectTransform), typeof(CanvasGroup));
            GameObject icons = Kit.Go("icons", go.transform, typeof(RectTransform));
            tr.canvasGroupList = new List<CanvasGroup> { room.GetComponent<CanvasGroup>() };
            tr.furniturePosList = new List<GameObject>();
            tr.iconPosList = new List<GameObject>();
            // Slots run from 1 to FURNITURE_SLOTS with two-digit names, so list index 0 holds
            // furniture_01 and icon_01, and index 11 holds furniture_12 and icon_12.
            for (int i = 1; i <= FURNITURE_SLOTS; i++)
            {
                tr.furniturePosList.Add(Kit.Go("furniture_" + i.ToString("00"), room.transform, typeof(RectTransform)));
                tr.iconPosList.Add(Kit.Go("icon_" + i.ToString("00"), icons.transform, typeof(RectTransform)));
            }
            // This goes through Get, so every Trailer shares the one SelectIcon template.
            tr.prefabIcon = Get("SelectIcon").GetComponent<SelectIcon>();
            Image floor = Kit.Image("floor", room.transform);
            floor.sprite = new Sprite(name + "_room");
            // The floor is made after the slots but moved to first sibling in room, so it is drawn
            // beneath them.
            floor.transform.SetAsFirstSibling();
            return go;
        }

        static GameObject Popup(string name, Type script)
        {
            GameObject go = Kit.Go(name, null, typeof(RectTransform), script);
            if (script == typeof(PopupTutorial))
            {
                var p = go.GetComponent<PopupTutorial>();
                p.pages = new GameObject[11];       // tutorial index 0..10
                for (int i = 0; i < p.pages.Length; i++) p.pages[i] = Kit.Go("page_" + i.ToString("00"), go.transform);
            }
            if (script == typeof(PopupEpisodeComplete))
            {
                var p = go.GetComponent<PopupEpisodeComplete>();
                p.filmAni = Kit.Go("filmAni", go.transform, typeof(Animator));
                p.trophyAni = Kit.Go("trophyAni", go.transform, typeof(Animator));
                p.textAni = Kit.Go("textAni", go.transform, typeof(Animator));
                p.characterAni = Kit.Go("characterAni", go.transform, typeof(Animator));
            }
            Kit.Fill(go);
            // This block works on the children present after Kit.Fill and reads smallObject and
            // largeObject there.
            if (script == typeof(PopupCommon))
            {
                // the buttons of each size sit in that size's frame, which SetPopup shows or hides
                var p = go.GetComponent<PopupCommon>();
                // (and each button's label, textX, on its button, buttonX)
                foreach (Transform t in new List<Transform>(Children(go.transform)))
                {
                    // A child named textOk, say, is moved under the root child buttonOk, since
                    // Substring(4) drops "text"; a label with no matching button stays where it
                    // is.
                    Transform button = t.name.StartsWith("text") ? go.transform.Find("button" + t.name.Substring(4)) : null;
                    if (button != null) t.SetParent(button, false);
                }
                // This second pass covers what is left at the root. A label already moved travels
                // with its button, and a name holding both Small and Large goes to smallObject,
                // which is checked first.
                foreach (Transform t in new List<Transform>(Children(go.transform)))
                {
                    if (t.name.Contains("Small")) t.SetParent(p.smallObject.transform, false);
                    else if (t.name.Contains("Large")) t.SetParent(p.largeObject.transform, false);
                }
            }
            return go;
        }

        static IEnumerable<Transform> Children(Transform t)
        {
            // Walks the live child list by index, which is why callers that reparent copy it
            // first.
            for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
        }
    }
}
