using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using A;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    // Does Unity's part of the start: loads the Main scene, then runs frames until
    // Application.Quit, or for the number of seconds given on the command line.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            double seconds = double.PositiveInfinity;
            if (args.Length > 0 && !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Console.Error.WriteLine("usage: host [seconds]");
                return 2;
            }

            HostLoop.RegisterScene(MainScene.Name, MainScene.Build);
            MainScene.RegisterTemplates();
            HostLoop.Start();
            SceneManager.LoadScene(MainScene.Name);
            HostLoop.Run(seconds);
            return 0;
        }
    }

    // The Main scene's root objects as the scene file holds them: a ReferenceRegistry whose
    // References hold the services, the app root QXA and the screen stack UXA. Every object a
    // component refers to through a serialized field is made below it (as a UI object, with a
    // RectTransform) and every asset (ScriptableObject) it refers to is made, and set in the
    // field, as loading a scene does; every service an [SXF] field asks for is made and
    // registered. A screen's views start hidden, and dialogs are prefabs outside the scene. The
    // scene is made inactive and then activated, so Awake runs only once everything is in place.
    public static partial class MainScene
    {
        public const string Name = "Main";

        // How deep serialized references are followed below a root object.
        private const int Depth = 40;

        private static GameObject prefabs;

        // The widget templates the code loads by name from Resources (QQF), made with the parts
        // the code looks up in them; like prefabs they sit under an inactive holder.
        public static void RegisterTemplates()
        {
            var templates = new GameObject("Templates");
            templates.SetActive(false);
            Object.DontDestroyOnLoad(templates);

            var text = Part(templates, "StyledTextTemplate");
            text.AddComponent<MyText>();
            HostLoop.RegisterResource(text.name, text);

            var button = Part(templates, "GenericButtonTemplate");
            button.AddComponent<UnityEngine.UI.LayoutElement>();
            button.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
            UnityEngine.UI.Image face = button.AddComponent<UnityEngine.UI.Image>();
            button.AddComponent<UnityEngine.UI.Button>().targetGraphic = face;
            GameObject content = Part(button, "Content");
            Part(content, "Frame");
            Part(content, "Image");
            Part(content, "Glow");
            Part(content, "HitArea");
            HostLoop.RegisterResource(button.name, button);

            var iconButton = Part(templates, "IconButtonTemplate");
            iconButton.AddComponent<UnityEngine.UI.LayoutElement>();
            UnityEngine.UI.Image iconFace = Part(iconButton, "Image").AddComponent<UnityEngine.UI.Image>();
            iconButton.AddComponent<UnityEngine.UI.Button>().targetGraphic = iconFace;
            Part(iconButton, "Text").AddComponent<AYA>();
            Part(Part(iconButton, "Indicator"), "IndicatorLabel").AddComponent<MyText>();
            HostLoop.RegisterResource(iconButton.name, iconButton);

            var selector = Part(templates, "TextArrowSelectorTemplate");
            Part(Part(selector, "Value"), "Text").AddComponent<AYA>();
            Part(selector, "DecreaseButton").AddComponent<CGA>();
            Part(selector, "IncreaseButton").AddComponent<CGA>();
            HostLoop.RegisterResource(selector.name, selector);

            var input = Part(templates, "InputFieldTemplate");
            GameObject inputText = Part(Part(Part(input, "Mask"), "Resizer"), "Text");
            inputText.AddComponent<AYA>();
            inputText.AddComponent<GQF>();
            Part(input, "PlaceholderText").AddComponent<AYA>();
            Part(input, "CharacterLimit").AddComponent<AYA>();
            Part(input, "Button").AddComponent<CGA>();
            UnityEngine.UI.InputField field = Part(input, "InputField").AddComponent<UnityEngine.UI.InputField>();
            field.placeholder = Part(field.gameObject, "Placeholder").AddComponent<UnityEngine.UI.Text>();
            field.textComponent = Part(field.gameObject, "Text").AddComponent<UnityEngine.UI.Text>();
            HostLoop.RegisterResource(input.name, input);

            var count = Part(templates, "ResourceCountTemplate");
            Part(count, "Image").AddComponent<UnityEngine.UI.Image>();
            Part(count, "Count").AddComponent<AYA>();
            HostLoop.RegisterResource(count.name, count);

            // A hero card (AGA) and a troop card (GYA) find their parts by these paths.
            var hero = Part(templates, "HeroPortraitTemplate");
            hero.AddComponent<UnityEngine.UI.LayoutElement>();
            GameObject mask = Part(hero, "ImageMask");
            Part(mask, "Image").AddComponent<UnityEngine.UI.Image>();
            Part(mask, "BackgroundTop").AddComponent<UnityEngine.UI.Image>();
            GameObject levels = Part(Part(hero, "Level"), "LevelsGroup");
            Part(levels, "LevelText").AddComponent<AYA>();
            Part(levels, "LevelNumber").AddComponent<AYA>();
            GameObject stats = Part(hero, "Stats");
            Part(Part(stats, "Power"), "StyledText").AddComponent<AYA>();
            Part(stats, "PowerText").AddComponent<AYA>();
            Part(hero, "Stars").AddComponent<UnityEngine.UI.Image>().sprite = new Sprite();
            Part(hero, "ExtraIcon").AddComponent<UnityEngine.UI.Image>();
            Part(Part(hero, "AscensionBarBackground"), "AscensionBar").AddComponent<AHA>();
            Part(Part(hero, "CharacterEquipped"), "Text").AddComponent<AYA>();
            Part(Part(hero, "Teams"), "Text").AddComponent<AYA>();
            Part(hero, "InfoButton").AddComponent<CGA>();
            Part(hero, "CloseButton").AddComponent<CGA>();
            Part(hero, "Name").AddComponent<AYA>();
            Part(hero, "Frame").AddComponent<UnityEngine.UI.Image>();
            foreach (string name in new[] { "Highlight", "CharacterNotSelected", "BackgroundBottom", "Empty", "UnknownOverlay" })
            {
                Part(hero, name);
            }
            HostLoop.RegisterResource(hero.name, hero);

            var troop = Part(templates, "TroopPortraitTemplate");
            Part(Part(Part(troop, "Fill"), "TroopFormation"), "Troop1").AddComponent<UnityEngine.UI.Image>();
            Part(Part(troop, "LevelGroup"), "LevelNumber").AddComponent<AYA>();
            Part(troop, "InfoButton").AddComponent<CGA>();
            Part(troop, "Stars").AddComponent<UnityEngine.UI.Image>().sprite = new Sprite();
            Part(troop, "Element").AddComponent<UnityEngine.UI.Image>();
            Part(troop, "Frame").AddComponent<UnityEngine.UI.Image>();
            Part(Part(troop, "Teams"), "Text").AddComponent<AYA>();
            Part(troop, "Highlight");
            Part(troop, "CharacterEquipped");
            HostLoop.RegisterResource(troop.name, troop);

            var activity = Part(templates, "ActivityLayoutTemplate");
            GameObject titleBar = Part(activity, "TitleBar");
            Part(titleBar, "Title").AddComponent<MyText>();
            foreach (string name in new[] { "TitleBar", "DecorationGlow", "GreyLineAbove", "GreyLineUnder" })
            {
                Part(titleBar, name);
            }
            Part(titleBar, "CloseButton").AddComponent<BGA>();
            Part(titleBar, "BackButton").AddComponent<BGA>();
            foreach (string name in new[] { "StoneTextureBottom", "StoneTextureTop", "MaskedContents", "Contents" })
            {
                Part(activity, name);
            }
            Part(activity, "Background").AddComponent<BHA>();
            GameObject resources = Part(activity, "Resources");
            foreach (string name in new[] { "Left", "Middle", "Right" })
            {
                Part(resources, name);
            }
            Part(resources, "ShopButton").AddComponent<BGA>();
            HostLoop.RegisterResource(activity.name, activity);

            var fonts = Part(templates, "FontManager");
            fonts.tag = "FontManager";
            DynamicFontManager fontManager = fonts.AddComponent<DynamicFontManager>();
            fontManager.fontMaterial = fontManager.blitMaterial = new Material((Shader)null);
            HostLoop.RegisterResource("DynamicFont/FontManager", fonts);

            assets = templates;
            RegisterAssets(templates);
            RegisterNamed(templates);
        }

        // The assets the code loads from Resources, each with its plainest values, as loading an
        // asset gives them: a serialized class field holds a default instance, a table keyed by
        // an enum a default entry for each key; missing art (sprites, the font) is blank.
        private static void RegisterAssets(GameObject templates)
        {
            var styles = Asset<XYA>();
            GameObject label = Part(templates, "ButtonLabel");
            label.AddComponent<MyText>();
            styles.Z = label.GetComponent<RectTransform>();
            GameObject icon = Part(templates, "ButtonIcon");
            icon.AddComponent<UnityEngine.UI.Image>();
            icon.AddComponent<UnityEngine.UI.LayoutElement>();
            styles.KA = icon.GetComponent<RectTransform>();
            styles.IA = templates.transform.Find("StyledTextTemplate") as RectTransform;
            // The text sizes the TextSize names give.
            styles.CA = 30; styles.RA = 35; styles.HA = 40; styles.GA = 45; styles.YA = 55; styles.SA = 70; styles.WA = 80;
            styles.JA = Asset<DynamicFont>();
            styles.JA.fontData = new TextAsset();
            HostLoop.RegisterResource("UiStyles", styles);
            HostLoop.RegisterResource("CommonIconsAsset", Asset<HHA>());
        }

        private static T Asset<T>() where T : ScriptableObject
        {
            return (T)Asset(typeof(T));
        }

        // Gives each empty serialized field that holds no scene object its plainest value, as
        // loading gives it: blank art and a blank material, an empty string, list or array (a
        // list of art holds one blank sprite), a default instance of a serialized class, and in a
        // table keyed by an enum an entry for each key.
        private static void Fill(object target, int depth = 0)
        {
            // The engine's own classes keep their own values.
            for (Type type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly && depth < 8; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized && !field.IsInitOnly;
                    object value = serialized && field.GetValue(target) == null && !field.IsDefined(typeof(SXF), false) ? Blank(field.FieldType, depth) : null;
                    if (value == null)
                    {
                        continue;
                    }
                    field.SetValue(target, value);
                    var key = field.GetCustomAttribute<JXF>();
                    Type[] keyed = Keyed(field.FieldType);
                    if (key != null && keyed != null && keyed[0].IsEnum)
                    {
                        foreach (object k in Enum.GetValues(keyed[0]))
                        {
                            ((System.Collections.IDictionary)value)[k] = Entry(keyed[1], key.KeyFieldName, k);
                        }
                    }
                }
            }
        }

        private static object Blank(Type type, int depth)
        {
            if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(string))
            {
                return type == typeof(Sprite) ? new Sprite() : type == typeof(Material) ? new Material((Shader)null) : (object)string.Empty;
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), type.GetElementType() == typeof(Sprite) ? 1 : 0);
                if (array.Length > 0)
                {
                    array.SetValue(new Sprite(), 0);
                }
                return array;
            }
            if (!type.IsClass || !type.IsSerializable || typeof(Object).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            object value = Activator.CreateInstance(type);
            (value as List<Sprite>)?.Add(new Sprite());
            Fill(value, depth + 1);
            return value;
        }

        // The key and entry types of a keyed table (a dictionary class of the program).
        private static Type[] Keyed(Type table)
        {
            return table.BaseType != null && table.BaseType.IsGenericType && typeof(System.Collections.IDictionary).IsAssignableFrom(table) ? table.BaseType.GetGenericArguments() : null;
        }

        // A table's entry for the key: made with the key where its class takes one, filled, and
        // its key field set.
        private static object Entry(Type type, string keyField, object key)
        {
            ConstructorInfo withKey = type.GetConstructors().Where(c => c.GetParameters().Length > 0 && c.GetParameters()[0].ParameterType == key.GetType()).OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            object entry = withKey != null
                ? withKey.Invoke(withKey.GetParameters().Select((p, i) => i == 0 ? key : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray())
                : Activator.CreateInstance(type, true);
            Fill(entry);
            type.GetField(keyField)?.SetValue(entry, key);
            return entry;
        }

        private static GameObject Part(GameObject parent, string name)
        {
            var part = new GameObject(name);
            part.AddComponent<RectTransform>();
            part.transform.SetParent(parent.transform, false);
            return part;
        }

        public static void Build()
        {
            Make().SetActive(true);
        }

        // The scene's objects, still inactive.
        public static GameObject Make()
        {
            var scene = new GameObject(Name);
            scene.SetActive(false);
            // The root is the UI's main canvas, which the code finds by its tag.
            scene.AddComponent<RectTransform>();
            scene.tag = "MainCanvas";
            var registry = scene.AddComponent<ReferenceRegistry>();

            // Prefabs (dialogs and their contents, which the code instantiates) are assets, not
            // scene objects: they are kept under an inactive holder, so only their copies wake.
            prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            var services = new Dictionary<Type, Component>();
            var pending = new Queue<Component>();

            foreach (Type root in new[] { typeof(QXA), typeof(UXA) })
            {
                pending.Enqueue(AddService(scene, root, services, registry));
            }

            // Objects made later (dialogs, list items) ask for services too: every service any
            // [SXF] field of the program asks for is in the scene.
            foreach (Type type in typeof(QXA).Assembly.GetTypes())
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type service = Concrete(field.FieldType);
                    if (field.IsDefined(typeof(SXF), false) && service != null && !IsRegistered(service, services))
                    {
                        pending.Enqueue(AddService(scene, service, services, registry));
                    }
                }
            }

            while (pending.Count > 0)
            {
                Component component = pending.Dequeue();
                Wire(component, 0, new HashSet<Type> { component.GetType() }, services, registry, pending, scene);
            }

            OWA data = scene.GetComponentInChildren<OWA>(true);
            data.XA += () => Configured(data);

            // The configuration's logic translations are a text asset of the game (Resources).
            object configuration = typeof(OWA).GetField("AA", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.GetComponentInChildren<OWA>(true));
            typeof(ClientConfiguration).GetField("IA", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(configuration, new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "LogicTranslations.json"))));

            // The HUD starts hidden: it shows itself when given a layout mode, which the Base
            // screen gives.
            HZA hud = scene.GetComponentInChildren<HZA>(true);
            hud.gameObject.SetActive(false);
            scene.GetComponentInChildren<WNA>(true).SW = HZA.LayoutMode.Base;

            // The Base screen's building view and the parts it adds are prefabs, kept inactive: a
            // copy is shown once it is set up.
            BuildingEntryGUI view = Field<BuildingEntryGUI>(scene.GetComponentInChildren<KPA>(true), "I");
            foreach (Component prefab in new Component[] { view, Field<JPA>(view, "_tooltipPrefab"), Field<SZA>(view, "_progressLabelPrefab"), Field<AYA>(view, "_statusIconPrefab") })
            {
                prefab.gameObject.SetActive(false);
            }

            // The parts that act when shown sit in the panel that shows them, shown with it.
            foreach (var placed in Placed)
            {
                foreach (Component owner in scene.GetComponentsInChildren(placed.Item1, true))
                {
                    GameObject part = Holder(Field<object>(owner, placed.Item2));
                    part.transform.SetParent(Holder(Field<object>(owner, placed.Item3)).transform, false);
                    part.SetActive(true);
                }
            }
            IDA alliance = scene.GetComponentInChildren<IDA>(true);
            TDA titans = Field<TDA>(alliance, "GF");

            // Titans: a titan's health bar is the program's bar CYA (on the alliance screen's
            // titan card, in the titan info dialog, in the titan battle overview and in the hunt
            // results), whose fill holds its flash and its two trails; the top-damage panels hold
            // three rows each.
            UXA ui = scene.GetComponentInChildren<UXA>(true);
            var titanInfo = Field<TitanInfoItem>(Field<TitanInfoDialog>(ui, "VW"), "IG");
            foreach (var bar in new (object, string)[] { (Field<ADA>(titans, "AA"), "KA"), (titanInfo, "CA"), (Field<WorldMapTitanBattleOverviewWidget>(Field<TitanResultsDialog>(ui, "BW"), "IG"), "_healthSlider"),
                (Field<TitanHuntResultsItem>(Field<TitanHuntResultsDialog>(ui, "YU"), "IG"), "GA") })
            {
                FieldInfo field = bar.Item1.GetType().GetField(bar.Item2, BindingFlags.Instance | BindingFlags.NonPublic);
                var slider = (Component)field.GetValue(bar.Item1);
                CYA health = Part(slider.transform.parent.gameObject, bar.Item2).AddComponent<CYA>();
                GameObject fill = Part(Part(health.gameObject, "FillArea"), "Fill");
                Part(fill, "Flash").AddComponent<UnityEngine.UI.Image>();
                Part(fill, "IncreaseTrail");
                Part(fill, "DecreaseTrail");
                health.fillRect = fill.GetComponent<RectTransform>();
                Object.DestroyImmediate(slider.gameObject);
                field.SetValue(bar.Item1, health);
            }
            RaidScreen opponent = scene.GetComponentInChildren<RaidScreen>(true);
            // The opponent view's team picker (HGF) pages through the teams in a swipe view (EGA)
            // and holds, for each of the player's three teams, a page, a selection marker and a
            // group of hero slots (left empty here).
            HGF picker = Field<HGF>(opponent, "OA");
            Type group = typeof(HGF).GetNestedType("HeroesOnlyTeam", BindingFlags.NonPublic);
            for (int team = 0; team < 3; team++)
            {
                GameObject page = Part(picker.gameObject, "Team" + team);
                Field<List<RectTransform>>(Field<EGA>(picker, "I"), "KA").Add(page.GetComponent<RectTransform>());
                Field<List<GameObject>>(picker, "KA").Add(Part(page, "Selected"));
                object heroes = Activator.CreateInstance(group);
                group.GetField("Heroes").SetValue(heroes, new List<AGA>());
                Field<System.Collections.IList>(picker, "Z").Add(heroes);
            }

            // The dialog frame PXA is its own view: the root of a dialog's content and the row of
            // its buttons show with it.
            PXA frame = Field<PXA>(scene.GetComponentInChildren<UXA>(true), "VU");
            foreach (string name in new[] { "contentRoot", "buttonRow" })
            {
                Field<RectTransform>(frame, name).gameObject.SetActive(true);
            }

            // Another player's profile (QHF): the parts shown with its defence team hold its five
            // hero cards (Z, in QA) and five troop cards (KA, in DA).
            QHF profile = scene.GetComponentInChildren<QHF>(true);
            for (int i = 0; i < 5; i++)
            {
                Field<List<AGA>>(profile, "Z").Add(Part(Field<GameObject>(profile, "QA"), "Hero" + i).AddComponent<AGA>());
                Field<List<GYA>>(profile, "KA").Add(Part(Field<GameObject>(profile, "DA"), "Troop" + i).AddComponent<GYA>());
            }

            // Chat: the chat view's list scrolls its content.
            QFF chat = Field<QFF>(Field<RFF>(ui, "CU"), "IG");
            Field<UnityEngine.UI.ScrollRect>(chat, "scroll").content = Field<RectTransform>(chat, "content");
            // A chat row's background (FHA) is built from the background template, which holds the
            // background's root and its shadow, and from the prefab of its style in the UI styles.
            GameObject background = Part(prefabs, "BackgroundImageTemplate");
            Part(background, "Background");
            Part(background, "Shadow").AddComponent<UnityEngine.UI.Image>();
            HostLoop.RegisterResource(background.name, background);
            foreach (object style in Field<System.Collections.IDictionary>(Resources.Load<XYA>("UiStyles"), "_backgroundStyles").Values)
            {
                style.GetType().GetField("Prefab").SetValue(style, Part(prefabs, "BackgroundStyle").GetComponent<RectTransform>());
            }

            // The leaderboards view's tab bar holds a tab button for the top players and one for
            // the top alliances. Each tab's page holds its list (the scroll, its content and the
            // row template: a top player row, or an alliance card ZQA) and its loading mark.
            var board = Field<UI.TabPopup.LeaderboardView>(Field<LeaderBoardType>(ui, "VT"), "_view");
            Tabs(Field<LYF>(board, "_tabs"), 2, services, registry, pending, scene);
            foreach (var page in new[] { ("_player", "_playerScrollRect", "_playersLoading", typeof(UI.TabPopup.PlayerLeaderBoardCell)),
                ("_alliance", "_alliancesScrollRect", "_alliancesLoading", typeof(ZQA)) })
            {
                Transform holder = Field<GameObject>(board, page.Item1 + "CellPrefab").transform;
                foreach (string part in new[] { page.Item2, page.Item1 + "ContentTransform", page.Item1 + "CategoryTransform", page.Item3 })
                {
                    object value = Field<object>(board, part);
                    (value is GameObject ? ((GameObject)value).transform : ((Component)value).transform).SetParent(holder, false);
                }
                Component row = Field<RectTransform>(board, page.Item1 + "CategoryTransform").gameObject.AddComponent(page.Item4);
                Wire(row, 0, new HashSet<Type> { page.Item4 }, services, registry, pending, scene);
            }

            // The hero roster's list makes its rows from two prefabs: a hero row is a hero card
            // (AGA) with its cell view (HeroRosterModalHero); an empty slot has the cell view alone.
            var roster = Field<UI.Elements.TabContentIaps>(Field<IJF>(ui, "ET"), "view");
            Wire(Field<RectTransform>(roster, "m_HeroRowPrefab").gameObject.AddComponent<AGA>(), 0, new HashSet<Type> { typeof(AGA) }, services, registry, pending, scene);
            foreach (string prefab in new[] { "m_HeroRowPrefab", "m_EmptySlotPrefab" })
            {
                Field<RectTransform>(roster, prefab).gameObject.AddComponent<HeroRosterModalHero>();
            }

            // The raid opponent view (RaidScreen) holds a hero slot for each of the five heroes of the
            // opponent's team.
            for (int i = 0; i < 5; i++)
            {
                Field<List<AGA>>(opponent, "JA").Add(Part(opponent.gameObject, "OpponentHero" + i).AddComponent<AGA>());
            }

            Finish(scene, services, registry, pending);
            return scene;
        }

        // A tab bar holds a tab button (an image) for each of its tabs.
        private static void Tabs(LYF bar, int count, Dictionary<Type, Component> services, ReferenceRegistry registry, Queue<Component> pending, GameObject scene)
        {
            var buttons = new OYF[count];
            for (int i = 0; i < count; i++)
            {
                GameObject button = Part(bar.gameObject, "Tab" + i);
                button.AddComponent<UnityEngine.UI.Image>();
                buttons[i] = button.AddComponent<OYF>();
                Wire(buttons[i], 0, new HashSet<Type> { typeof(OYF) }, services, registry, pending, scene);
            }
            typeof(LYF).GetField("I", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bar, buttons);
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static Component AddService(GameObject scene, Type type, Dictionary<Type, Component> services, ReferenceRegistry registry)
        {
            var holder = new GameObject(type.Name);
            holder.AddComponent<RectTransform>();
            holder.transform.SetParent(scene.transform, false);
            Component service = holder.AddComponent(type);
            services[type] = service;
            registry.References.Add(service);
            return service;
        }

        // Sets every empty serialized reference to a new object of the field's type (an asset for
        // a ScriptableObject field), and queues each service that an [SXF] field asks for and that
        // is not in the scene yet.
        private static void Wire(Object target, int depth, HashSet<Type> path, Dictionary<Type, Component> services,
            ReferenceRegistry registry, Queue<Component> pending, GameObject scene)
        {
            Fill(target);
            Type stop = target is ScriptableObject ? typeof(ScriptableObject) : typeof(MonoBehaviour);
            for (Type type = target.GetType(); type != null && type != stop; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsNotSerialized;
                    // A serialized value that is no scene object is never null in a loaded scene.
                    if (!typeof(Component).IsAssignableFrom(field.FieldType) && !typeof(ScriptableObject).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(GameObject))
                    {
                        continue;
                    }

                    // A tap button (the abstract XHA) is the program's button CGA.
                    Type fieldType = field.FieldType == typeof(XHA) ? typeof(CGA) : field.FieldType;
                    bool asset = typeof(ScriptableObject).IsAssignableFrom(fieldType);
                    bool plain = fieldType == typeof(GameObject);
                    if (!(asset || plain || typeof(Component).IsAssignableFrom(fieldType)) || fieldType.IsAbstract)
                    {
                        continue;
                    }

                    if (field.IsDefined(typeof(SXF), false))
                    {
                        if (!asset && !IsRegistered(fieldType, services))
                        {
                            pending.Enqueue(AddService(scene, fieldType, services, registry));
                        }
                        continue;
                    }

                    if (!serialized || path.Contains(fieldType) ||
                        (Object)field.GetValue(target) != null)
                    {
                        continue;
                    }

                    Object value;
                    if (asset)
                    {
                        value = ScriptableObject.CreateInstance(fieldType);
                        value.name = fieldType.Name;
                    }
                    else
                    {
                        Component owner = target as Component;
                        if (owner == null)
                        {
                            continue;
                        }

                        // A dialog is a prefab; a screen's view stays hidden until the screen shows it.
                        bool prefab = typeof(ORA).IsAssignableFrom(fieldType) || typeof(PXA).IsAssignableFrom(fieldType);
                        var child = new GameObject(field.Name);
                        child.AddComponent<RectTransform>();
                        child.transform.SetParent(prefab ? prefabs.transform : owner.transform, false);
                        if (owner is XTA && !prefab && !typeof(XTA).IsAssignableFrom(fieldType))
                        {
                            child.SetActive(false);
                        }
                        if (plain)
                        {
                            value = child;
                        }
                        else
                        {
                            value = typeof(Transform).IsAssignableFrom(fieldType) ? child.transform : child.AddComponent(fieldType);
                        }
                    }
                    field.SetValue(target, value);

                    if (plain)
                    {
                        continue;
                    }

                    path.Add(fieldType);
                    Wire(value, depth + 1, path, services, registry, pending, scene);
                    path.Remove(fieldType);
                }
            }
        }

        // The service class for a field type: the type itself, or for an abstract one the class
        // of the program that implements it.
        private static Type Concrete(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            if (!type.IsAbstract)
            {
                return type;
            }
            foreach (Type candidate in type.Assembly.GetTypes())
            {
                if (!candidate.IsAbstract && type.IsAssignableFrom(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        private static bool IsRegistered(Type type, Dictionary<Type, Component> services)
        {
            foreach (Type registered in services.Keys)
            {
                if (type.IsAssignableFrom(registered))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
