using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    // The parts of the Main scene and its prefabs that the following of serialized references
    // does not make, and the assets the code loads by name.
    public static partial class MainScene
    {
        private static GameObject assets;

        // The assets the code loads by name, each made plain: its serialized values filled and a
        // blank prefab in each prefab reference. The client configuration's assets are loaded by
        // the paths its locators name; the base art is checked against the configuration as it
        // loads, so it is registered with the first configuration (see Configured).
        private static void RegisterNamed(GameObject templates)
        {
            foreach (FieldInfo field in typeof(ClientConfiguration).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                Type type = field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(ConfigurationLocator<>) ? field.FieldType.GetGenericArguments()[0] : null;
                if (type != null && type != typeof(BaseConfigurationData) && !(Resources.Load(LocatorPath(field), type)))
                {
                    HostLoop.RegisterResource(LocatorPath(field), Asset(type));
                }
            }
            HostLoop.RegisterResource("UiAnimations", Asset(typeof(UYA)));
            HostLoop.RegisterResource("GradientDefinitions", Asset(typeof(GradientDefinitions)));
            foreach (object name in Enum.GetValues(typeof(StoryCharacter)))
            {
                HostLoop.RegisterResource("Configuration/StoryCharacters/" + name, Asset(typeof(HTA)));
            }
            foreach (object name in Enum.GetValues(typeof(StoryBackground)))
            {
                HostLoop.RegisterResource("Configuration/StoryBackgrounds/" + name, Asset(typeof(RTA)));
            }
            // The characters the code names: the walkers of the rate-us, notifications and map
            // views and the story's first characters; the configuration's characters follow it.
            foreach (string name in new[] { "titan_statue_walking", "dragon_walking_mage", "titan_beholder", "villain_main", "thug_assassin", "ratman_scout" })
            {
                HostLoop.RegisterResource("Characters/" + name, Part(templates, name).GetComponent<RectTransform>());
            }
            HostLoop.RegisterResource("Prefabs/AngelicGoddess", Part(templates, "AngelicGoddess").GetComponent<RectTransform>());
            // The widget templates the code loads by name, with the parts it finds by path.
            Template("IconLabelTemplate", ("Text", typeof(MyText)), ("Text", typeof(UnityEngine.UI.Outline)), ("Icon", typeof(UnityEngine.UI.Image)));
            Template("ResourceBarTemplate", ("Slider", typeof(UnityEngine.UI.Slider)), ("Slider/Fill Area/Fill", typeof(UnityEngine.UI.Image)),
                ("Slider/Background", typeof(UnityEngine.UI.Image)), ("Slider/BackgroundLight", typeof(UnityEngine.UI.Image)), ("Slider/Border", typeof(UnityEngine.UI.Image)),
                ("Icon", typeof(UnityEngine.UI.Image)), ("Icon/IconCenter", null), ("Label", typeof(AYA)));
            // The avatars a player picks from, which the tutorial's profile step lists, are blank
            // and named as the program names a new player's (profile_icon_02).
            ITA avatars = Resources.Load<ITA>("Configuration/ProfileConfig");
            OTA tutorials = Resources.Load<OTA>("Configuration/TutorialConfig");
            string[] listed = tutorials.KR;
            for (int i = 0; i < listed.Length; i++)
            {
                listed[i] = "profile_icon_0" + (i + 1);
                avatars.I[listed[i]] = (ITA.AvatarClientData)Entry(typeof(ITA.AvatarClientData), "Id", listed[i]);
            }
            // The onboarding: the story's first dialog, then the notifications opt-in on the Base.
            tutorials.FC = new List<TutorialStep>
            {
                new TutorialStep { Id = "dialog_1_1", Type = TutorialStepType.Story, IsCheckpoint = true },
                new TutorialStep { Id = "open_notifications_dialog", Type = TutorialStepType.Base },
                new TutorialStep { Id = "notifications_dialog", Type = TutorialStepType.Base }
            };
            // The symbols an alliance picks from, as many and blank too.
            SymbolConfigurationData symbols = Resources.Load<SymbolConfigurationData>("Configuration/AllianceConfig");
            for (int i = 1; i <= listed.Length; i++)
            {
                symbols.I["symbol_0" + i] = (SymbolConfigurationData.SymbolClientData)Entry(typeof(SymbolConfigurationData.SymbolClientData), "Id", "symbol_0" + i);
            }
        }

        private static void Template(string name, params (string, Type)[] parts)
        {
            GameObject template = Part(assets, name);
            foreach (var part in parts)
            {
                GameObject holder = At(template, part.Item1);
                if (part.Item2 != null)
                {
                    holder.AddComponent(part.Item2);
                }
            }
            HostLoop.RegisterResource(name, template);
        }

        // The part at the path below the root, made where missing.
        private static GameObject At(GameObject root, string path)
        {
            foreach (string name in path.Split('/'))
            {
                Transform child = root.transform.Find(name);
                root = child != null ? child.gameObject : Part(root, name);
            }
            return root;
        }

        private static readonly ClientConfiguration Locators = ScriptableObject.CreateInstance<ClientConfiguration>();

        private static string LocatorPath(FieldInfo locator)
        {
            return (string)locator.FieldType.GetField("_path", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(locator.GetValue(Locators));
        }

        private static ScriptableObject Asset(Type type)
        {
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = type.Name;
            Fill(asset);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if ((typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)) && (Object)field.GetValue(asset) == null)
                {
                    GameObject part = Part(assets, field.Name);
                    field.SetValue(asset, field.FieldType == typeof(GameObject) ? part : typeof(Transform).IsAssignableFrom(field.FieldType) ? (object)part.transform : part.AddComponent(field.FieldType));
                }
            }
            return asset;
        }

        // The parts made after the following of references: the templates' own parts (the
        // buttons of the title bar) and the table's parts.
        private static void Finish(GameObject scene, Dictionary<Type, Component> services, ReferenceRegistry registry, Queue<Component> pending)
        {
            Action<Component> wire = part => Wire(part, 0, new HashSet<Type> { part.GetType() }, services, registry, pending, scene);
            foreach (MonoBehaviour part in assets.GetComponentsInChildren<MonoBehaviour>(true))
            {
                wire(part);
            }
            // The HUD shows a bar for the gems, the food and the iron, where collected resources
            // fly to.
            foreach (var resource in new[] { (GameLogic.ResourceType.Gems, DGA.DisplayType.ValueOnly), (GameLogic.ResourceType.Food, DGA.DisplayType.ValueAndFill), (GameLogic.ResourceType.Iron, DGA.DisplayType.ValueAndFill) })
            {
                DGA bar = Part(scene.GetComponentInChildren<HZA>(true).gameObject, resource.Item1.ToString()).AddComponent<DGA>();
                typeof(DGA).GetField("TG", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bar, resource.Item1);
                typeof(DGA).GetField("WG", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(bar, resource.Item2);
                wire(bar);
            }
            Action lists = () =>
            {
                foreach (GameObject root in new[] { scene, prefabs })
                {
                    foreach (var list in Lists)
                    {
                        if (typeof(Component).IsAssignableFrom(list.Item1))
                        {
                            foreach (Component owner in root.GetComponentsInChildren(list.Item1, true))
                            {
                                FillLists(owner, owner.gameObject, wire);
                            }
                        }
                    }
                    foreach (var bar in TabBars)
                    {
                        foreach (Component owner in root.GetComponentsInChildren(bar.Item1, true))
                        {
                            LYF tabs = Field<LYF>(owner, bar.Item2);
                            if ((Field<OYF[]>(tabs, "I") ?? new OYF[0]).Length == 0)
                            {
                                Tabs(tabs, bar.Item3, services, registry, pending, scene);
                            }
                        }
                    }
                }
            };
            lists();
            AddParts(new[] { scene, prefabs, assets }, wire);
            // Parts added hold lists too, whose entries hold parts.
            lists();
            AddParts(new[] { scene, prefabs, assets }, wire);
            foreach (var held in Held)
            {
                foreach (GameObject root in new[] { scene, prefabs, assets })
                {
                    foreach (Component owner in root.GetComponentsInChildren(held.Item1, true))
                    {
                        Transform part = Field<Component>(owner, held.Item2).transform;
                        if (part.parent == owner.transform)
                        {
                            GameObject holder = Part(owner.gameObject, held.Item2 + "Holder");
                            part.SetParent(holder.transform, false);
                            if (held.Item3 != null)
                            {
                                wire(holder.AddComponent(held.Item3));
                            }
                        }
                    }
                }
            }
            foreach (var child in Children)
            {
                foreach (GameObject root in new[] { scene, prefabs, assets })
                {
                    foreach (Component owner in root.GetComponentsInChildren(child.Item1, true))
                    {
                        GameObject part = At(owner.gameObject, child.Item2);
                        if (child.Item3 != null && part.GetComponent(child.Item3) == null)
                        {
                            wire(part.AddComponent(child.Item3));
                        }
                    }
                }
            }
            while (pending.Count > 0)
            {
                wire(pending.Dequeue());
            }
            foreach (GameObject root in new[] { scene, prefabs, assets })
            {
                // A button shows itself by the image on its object, as the editor sets it.
                foreach (UnityEngine.UI.Button button in root.GetComponentsInChildren<UnityEngine.UI.Button>(true))
                {
                    if (button.targetGraphic == null)
                    {
                        button.targetGraphic = button.GetComponent<UnityEngine.UI.Graphic>() ?? button.gameObject.AddComponent<UnityEngine.UI.Image>();
                    }
                }
                // Missing art is blank.
                foreach (UnityEngine.UI.Image image in root.GetComponentsInChildren<UnityEngine.UI.Image>(true))
                {
                    image.sprite = image.sprite ?? new Sprite();
                }
                // A button holds no default text of its own: its face is what the code gives it.
                foreach (ZHA button in root.GetComponentsInChildren<ZHA>(true))
                {
                    typeof(ZHA).GetField("defaultTextKey", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(button, string.Empty);
                }
                // An animation plays a blank clip.
                foreach (Animation animation in root.GetComponentsInChildren<Animation>(true))
                {
                    animation.clip = animation.clip ?? new AnimationClip();
                }
                // A slider fills its fill.
                foreach (UnityEngine.UI.Slider slider in root.GetComponentsInChildren<UnityEngine.UI.Slider>(true))
                {
                    slider.fillRect = slider.fillRect ?? At(slider.gameObject, "Fill").GetComponent<RectTransform>();
                }
                // A scroll view scrolls its content within its own rect, of the screen's size.
                foreach (UnityEngine.UI.ScrollRect scroll in root.GetComponentsInChildren<UnityEngine.UI.ScrollRect>(true))
                {
                    scroll.content = scroll.content ?? At(scroll.gameObject, "Content").GetComponent<RectTransform>();
                    scroll.viewport = scroll.viewport ?? scroll.GetComponent<RectTransform>();
                    scroll.viewport.sizeDelta = new Vector2(Screen.width, Screen.height);
                }
                // A reward view's first part is its animated visual.
                foreach (IFF reward in root.GetComponentsInChildren<IFF>(true))
                {
                    Field<Animation>(reward, "AM").transform.SetAsFirstSibling();
                }
            }
        }

        // The serialized lists the code indexes, with the count of their entries: a tab bar's
        // buttons (below), pages of a view, the team picker's three teams of five members, the
        // board's tile art for each element and anchors for five heroes, the HUD's event
        // buttons with their page dots, a troop's four stat rows (on the team picker, the troop
        // card, the inventory row and the summon), a popup's action buttons, the level info's
        // five loot slots, the quests map's markers of recurring lines.
        private static readonly (Type, string, int)[] Lists = new (Type, string, int)[]
        {
            (typeof(ZYA), "Header", 3),
            (typeof(UDailyLeader), "items", 3),
            (typeof(TYF), "EA", 2),
            (typeof(TRF), "EA", 2),
            (typeof(XSF), "GA", 3),
            (typeof(XSF).GetNestedType("TeamMemberUiList", BindingFlags.NonPublic), "List", 5),
            (typeof(CKF), "elementSprites", Enum.GetValues(typeof(GameLogic.Battle.ElementType)).Length),
            (typeof(CKF), "heroAnchors", 5),
            (typeof(HZA), "EAA", 3),
            (typeof(I), "dots", 3),
            (typeof(TeamMemberUi), "_troopStats", 4),
            (typeof(HYA), "_statCells", 4),
            (typeof(OJF), "SA", 4),
            (typeof(TEF), "RF", 4),
            (typeof(GGA), "CA", 4),
            (typeof(ZJF), "RA", 5),
            (typeof(KHF), "IA", 3),
        };

        // Each tab bar (LYF) holds a tab button for each of its tabs.
        private static readonly (Type, string, int)[] TabBars = new (Type, string, int)[]
        {
            (typeof(IDA), "KA", 2),
            (typeof(IDA), "WF", 3),
            (typeof(QFF), "tabs", 2),
            (typeof(UI.Elements.InboxMessages), "m_TabbedNavigationController", 2),
            (typeof(QJF), "Z", 4),
            (typeof(QJF), "KA", 2),
            (typeof(TRF), "AA", 3),
            (typeof(TYF), "Z", 4),
        };

        private static void FillLists(object owner, GameObject holder, Action<Component> wire)
        {
            foreach (var list in Lists)
            {
                FieldInfo field = list.Item1.GetField(list.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var items = list.Item1.IsInstanceOfType(owner) ? (IList)field.GetValue(owner) : null;
                if (items == null || items.Count >= list.Item3)
                {
                    continue;
                }
                Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                Array made = Array.CreateInstance(type, list.Item3);
                for (int i = 0; i < made.Length; i++)
                {
                    made.SetValue(Element(type, holder, list.Item2 + i, wire), i);
                }
                field.SetValue(owner, field.FieldType.IsArray ? made : Activator.CreateInstance(field.FieldType, made));
            }
        }

        // An entry of a list: blank art, a wired part (an image for a graphic), or an instance of
        // a serialized class whose parts sit below a part of its own.
        private static object Element(Type type, GameObject holder, string name, Action<Component> wire)
        {
            if (type == typeof(Sprite))
            {
                return new Sprite();
            }
            GameObject part = Part(holder, name);
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(GameObject) ? (object)part : part.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A graphic is an image; a tap button (the abstract XHA) the program's button CGA.
                Component component = part.AddComponent(type == typeof(UnityEngine.UI.Graphic) ? typeof(UnityEngine.UI.Image) : type == typeof(XHA) ? typeof(CGA) : type);
                wire(component);
                return component;
            }
            object entry = Activator.CreateInstance(type, true);
            Fill(entry);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if ((typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType == typeof(GameObject)) && field.GetValue(entry) == null)
                {
                    field.SetValue(entry, Element(field.FieldType, part, field.Name, wire));
                }
            }
            FillLists(entry, part, wire);
            return entry;
        }

        // The components the code looks up on an object that a field of a part holds (on the
        // part's own object where no field is named): a list's row template holds its row view,
        // a prefab of a grid's cell its cell view (a hero row its hero card too); each is wired
        // as the scene's parts are.
        private static readonly (Type, string, Type)[] Adds = new (Type, string, Type)[]
        {
            (typeof(AnimationRoot), null, typeof(Animator)),
            (typeof(KPA), "Z", typeof(DCF)),
            (typeof(KPA), "Z", typeof(JCF)),
            (typeof(BuildingEntryGUI), "_hexButton", typeof(CHA)),
            (typeof(BuildingEntryGUI), "_levelRoot", typeof(CanvasGroup)),
            (typeof(IDA), "ZA", typeof(CGA)),
            (typeof(TCF), "AA", typeof(DCF)),
            (typeof(TCF), "AA", typeof(JCF)),
            (typeof(JHA), null, typeof(CGA)),
            (typeof(ECF), null, typeof(Animator)),
            (typeof(GGA), "HA", typeof(UnityEngine.UI.Image)),
            (typeof(YGA), null, typeof(CanvasGroup)),
            (typeof(YGA), "KE", typeof(UnityEngine.UI.Image)),
            (typeof(TEF), "EA", typeof(UnityEngine.UI.Image)),
            (typeof(TEF), "EA", typeof(UnityEngine.UI.Button)),
            (typeof(CIF), "CA", typeof(UnityEngine.UI.Image)),
            (typeof(CIF), "RA", typeof(UnityEngine.UI.Image)),
            (typeof(ZRA), "ZA", typeof(UnityEngine.UI.HorizontalLayoutGroup)),
            (typeof(ZRA), "BA", typeof(UnityEngine.UI.LayoutElement)),
            (typeof(JPA), null, typeof(UnityEngine.UI.Image)),
            (typeof(DZA), "_INFOCONTAINER", typeof(UnityEngine.UI.LayoutElement)),
            (typeof(DZA), "_INFOCONTAINER", typeof(UnityEngine.UI.VerticalLayoutGroup)),
            (typeof(KGA), "EE", typeof(UnityEngine.UI.Mask)),
            (typeof(KGA), "CC", typeof(AnimationSpawner)),
            (typeof(KGA), "FC", typeof(UnityEngine.UI.Shadow)),
            (typeof(AVA), "AA", typeof(UnityEngine.UI.Image)),
            (typeof(CIF), "DA", typeof(UnityEngine.UI.Image)),
            (typeof(CIF), "NA", typeof(UnityEngine.UI.Image)),
            (typeof(CIF), "Z", typeof(ZHA)),
            (typeof(NGF), "Z", typeof(UnityEngine.UI.Image)),
            (typeof(SGF), "OI", typeof(UnityEngine.UI.GridLayoutGroup)),
            (typeof(UEF), "KE", typeof(UnityEngine.UI.Image)),
            (typeof(ZPA), "background", typeof(UnityEngine.UI.Image)),
            (typeof(BuildingEntryGUI), "_image", typeof(TargetImage)),
            (typeof(TZA), "_LATESTMSGVIEW", typeof(CanvasGroup)),
            (typeof(DGA), null, typeof(UnityEngine.UI.LayoutElement)),
            (typeof(GPA), "_scrollViewRectTransform", typeof(CPA)),
            (typeof(LPA), "cellContainer", typeof(CPA)),
            (typeof(GDA), "XP", typeof(EDA)),
            (typeof(FHF), "AA", typeof(RaidListScreen)),
            (typeof(WatchtowerMenu), "_transformOriginal", typeof(RaidListScreen)),
            (typeof(TrainingItemList), "FA", typeof(TrainingItemView)),
            (typeof(SVA), "FA", typeof(CVA)),
            (typeof(PQA), "IZ", typeof(MQA)),
            (typeof(IDA), "SA", typeof(MQA)),
            (typeof(IDA), "LA", typeof(BQA)),
            (typeof(QQA), "XP", typeof(XQA)),
            (typeof(UI.Elements.InboxMessages), "m_RowClassName", typeof(GameLogic.Inbox.InboxMessageCell)),
            (typeof(QFF), "rowTemplate", typeof(SFF)),
            (typeof(NIF), "IA", typeof(HeroRosterModalHero)),
            (typeof(XSF), "OF", typeof(HeroRosterModalHero)),
            (typeof(NIF), "IA", typeof(AGA)),
            (typeof(XSF), "OF", typeof(AGA)),
            (typeof(SWF), "JA", typeof(ZZA)),
            (typeof(BZA), "IA", typeof(ZZA)),
            (typeof(QJF), "AA", typeof(OJF)),
            (typeof(ZZA), null, typeof(GYA)),
            (typeof(MJF), "AA", typeof(BJF)),
        };

        // The parts the code finds by name below a part: the contents a resource bar lays out,
        // a slider's fill.
        private static readonly (Type, string, Type)[] Children = new (Type, string, Type)[]
        {
            (typeof(DGA), "TemplateContents", null),
            (typeof(VYA), "TemplateContents", null),
            // A slider colours its fill when full.
            (typeof(UnityEngine.UI.Slider), "Fill", typeof(UnityEngine.UI.Image)),
        };

        // The parts that sit in a holder of their own, which the code shows and hides, or which
        // is a button that explains them: an action cell's count, the HUD's event countdown and
        // Facebook button, the hero card's disclaimer and stats, the labels of the raids views
        // and of another player's defence team; the level-up screen's hero list, whose holder
        // takes its rows.
        private static readonly (Type, string, Type)[] Held = new (Type, string, Type)[]
        {
            (typeof(NPA), "countText", null),
            (typeof(NIF), "AA", null),
            (typeof(HZA), "LKA", null),
            (typeof(HZA), "QKA", null),
            (typeof(KGA), "ZE", null),
            (typeof(KGA), "VJ", typeof(CGA)),
            (typeof(KGA), "BJ", typeof(CGA)),
            (typeof(KGA), "ZJ", typeof(CGA)),
            (typeof(KGA), "LJ", typeof(CGA)),
            (typeof(KGA), "SJ", typeof(CGA)),
            (typeof(KGA), "AE", typeof(CGA)),
            (typeof(KGA), "MJ", typeof(CGA)),
            (typeof(EGF), "HA", typeof(CGA)),
            (typeof(EGF), "GA", typeof(CGA)),
            (typeof(RaidScreen), "SA", typeof(CGA)),
            (typeof(RaidScreen), "WA", typeof(CGA)),
            (typeof(RaidScreen), "TA", typeof(CGA)),
            (typeof(QHF), "AA", typeof(CGA)),
            (typeof(QHF), "FA", typeof(CGA)),
            (typeof(KGA), "AC", null),
            (typeof(IEF), "CTA", null),
            (typeof(IEF), "LI", null),
            (typeof(IEF), "GTA", null),
            (typeof(IFF), "SGA", null),
            (typeof(UI.Elements.InboxMessages), "m_UnreadMailsCount", null),
            (typeof(NAF), "FA", null),
            (typeof(NAF), "KA", null),
            (typeof(RYF), "LA", null),
            (typeof(TEF), "FA", null),
            (typeof(TEF), "YA", null),
            (typeof(TitanInfoItem), "IA", null),
            (typeof(GameLogic.Inbox.ReadMailDialog), "m_ItemsScroll", null),
        };

        // The parts that sit in a panel of their owner, which shows them: the alliance view's
        // join/create tab bar (KA) in the panel without an alliance (AA), its chat preview (ZA),
        // titan panel (GF) and members/titans/browse tab bar (WF) in the alliance's (FA); the
        // outpost screen's start button and the settings screen's controls in their views; the
        // forge's list and collect button in its view.
        private static readonly (Type, string, string)[] Placed = new (Type, string, string)[]
        {
            (typeof(IDA), "KA", "AA"),
            (typeof(IDA), "ZA", "FA"),
            (typeof(IDA), "GF", "FA"),
            (typeof(IDA), "WF", "FA"),
            (typeof(SHF), "start", "view"),
            (typeof(ARF), "soundVolume", "view"),
            (typeof(ARF), "musicVolume", "view"),
            (typeof(ARF), "language", "view"),
            (typeof(ARF), "playGamesSignIn", "view"),
            (typeof(ARF), "playGamesSignOut", "view"),
            (typeof(ARF), "achievements", "view"),
            (typeof(ARF), "facebookSignOut", "view"),
            (typeof(EVA), "list", "IG"),
            (typeof(EVA), "collectButton", "IG"),
        };

        // Adds the parts of the table to every part below the roots, wiring each, until none is
        // missing (an added part may hold parts of its own).
        private static void AddParts(GameObject[] roots, Action<Component> wire)
        {
            for (bool added = true; added;)
            {
                added = false;
                foreach (var add in Adds)
                {
                    foreach (GameObject root in roots)
                    {
                        foreach (Component owner in root.GetComponentsInChildren(add.Item1, true))
                        {
                            GameObject holder = add.Item2 == null ? owner.gameObject : Holder(owner.GetType().GetField(add.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner));
                            Component part = holder != null && holder.GetComponent(add.Item3) == null ? holder.AddComponent(add.Item3) : null;
                            if (part != null)
                            {
                                wire(part);
                                added = true;
                            }
                        }
                    }
                }
            }
        }

        private static GameObject Holder(object part)
        {
            return part is GameObject gameObject ? gameObject : part is Component component && component ? component.gameObject : null;
        }

        // The client tables keyed by the configuration's ids, with where the ids stand in the
        // configuration; a table's owner is an asset or a part of the scene.
        private static readonly (Type, string, Func<XNF, IEnumerable<string>>)[] Tables = new (Type, string, Func<XNF, IEnumerable<string>>)[]
        {
            (typeof(BaseConfigurationData), "I", c => c.Base.Buildings.Keys),
            (typeof(BaseConfigurationData), "Z", c => c.Base.Slots.Keys),
            (typeof(MapClientConfiguration), "FA", c => c.Map.Provinces.Keys),
            (typeof(OTA), "ZC", c => c.Map.Provinces.Keys),
            (typeof(InventoryClientConfiguration), "I", c => c.Inventory.Items.Keys),
            (typeof(STA), "I", c => c.TrainingCamp.Recipes.Keys),
            (typeof(JTA), "I", c => c.Quests.QuestLines.Keys),
            (typeof(VSA), "backgrounds", c => c.Battle.Backgrounds.Concat(new[] { c.Battle.PvpBackgroundId, c.Battle.TitanBackgroundId })
                .Concat(c.Map.Levels.Select(level => level.BattlegroundId))),
            (typeof(ETA), "Z", c => c.Shop.Products.Keys),
            (typeof(ETA), "JA", c => c.Shop.Products.Keys),
            // A bundle's art, and the two bundles the offers name.
            (typeof(ETA), "KA", c => new List<string>(c.Shop.Products.Keys) { "bundle_healer", "chest_some_items" }),
            // A lottery offer's style, or the default one.
            (typeof(IEF), "MTA", c => new[] { "default", c.Shop.Lottery.HeroLotteryProductId, c.Shop.Lottery.TroopLotteryProductId, c.Shop.Lottery.MagicLotteryProductId }),
        };

        // A configuration applied: each client table keyed by its ids gets an entry for each id
        // it lacks, and the configuration's characters their art.
        private static void Configured(OWA data)
        {
            XNF config = data.PA;
            if (config == null)
            {
                return;
            }
            if (!Resources.Load<BaseConfigurationData>("Configuration/BaseConfig"))
            {
                BaseConfigurationData art = (BaseConfigurationData)Asset(typeof(BaseConfigurationData));
                // The base as one section, open from the start.
                art.AA["base"] = (BaseConfigurationData.BaseSectionData)Entry(typeof(BaseConfigurationData.BaseSectionData), "Id", "base");
                HostLoop.RegisterResource("Configuration/BaseConfig", art);
            }
            foreach (var keyed in Tables)
            {
                FieldInfo field = keyed.Item1.GetField(keyed.Item2, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                string key = field.GetCustomAttribute<JXF>()?.KeyFieldName ?? "Id";
                foreach (Object owner in Resources.FindObjectsOfTypeAll(keyed.Item1))
                {
                    var table = (IDictionary)field.GetValue(owner);
                    foreach (string id in keyed.Item3(config))
                    {
                        if (!string.IsNullOrEmpty(id) && !table.Contains(id))
                        {
                            table[id] = Entry(Keyed(field.FieldType)[1], key, id);
                        }
                    }
                }
            }
            // Aiming at an enemy is taught from the map's first level on.
            foreach (OTA tutorials in Resources.FindObjectsOfTypeAll<OTA>())
            {
                tutorials.LC = config.Map.Levels[0].I;
            }
            // The map: each province a triangle of its own beside the one before, showing a
            // level button at each of its levels' places and four dots of the path to each level
            // after the first; a titan at the first titan place.
            foreach (MapClientConfiguration map in Resources.FindObjectsOfTypeAll<MapClientConfiguration>())
            {
                if (map.Z.Count == 0)
                {
                    map.Z.Add(Vector2.zero);
                }
                foreach (ProvinceData province in map.FA.Values)
                {
                    if (province.Points.Count == 0)
                    {
                        float left = map.I.Count * 100f / 3f;
                        province.Points.AddRange(new[] { map.I.Count, map.I.Count + 1, map.I.Count + 2 });
                        map.I.AddRange(new[] { new Vector2(left, 0f), new Vector2(left + 100f, 0f), new Vector2(left, 100f) });
                    }
                    int levels = config.Map.Levels.Count(level => level.ProvinceId == province.Id);
                    province.LevelPositions = province.LevelPositions ?? new List<Vector2>(new Vector2[levels]);
                    province.DotPositions = province.DotPositions ?? new List<Vector2>(new Vector2[4 * Math.Max(levels - 1, 0)]);
                }
            }
            // The quests map: a place for each of the configuration's quest positions.
            foreach (JTA quests in Resources.FindObjectsOfTypeAll<JTA>())
            {
                if (quests.Z.Count == 0)
                {
                    quests.Z.AddRange(new Vector2[config.Quests.MapPositionsCount]);
                }
            }
            foreach (string id in config.Battle.Enemies.Keys)
            {
                if (!Resources.Load<RectTransform>("Characters/" + id))
                {
                    HostLoop.RegisterResource("Characters/" + id, Part(assets, id).GetComponent<RectTransform>());
                }
            }
            // An offer's look.
            foreach (string id in config.Shop.Products.Keys)
            {
                if (!Resources.Load<FTA>("Configuration/OffersData/" + id))
                {
                    HostLoop.RegisterResource("Configuration/OffersData/" + id, Asset(typeof(FTA)));
                }
            }
        }
    }
}
