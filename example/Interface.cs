/*
 * Builds the quest scene's user interface under a canvas the way a saved scene would hold it. Each
 * panel is a GameObject that gets its UI script, child buttons, texts, images and dice made
 * through the Scene helpers. The script's serialized fields, private ones included, are then
 * filled by name with Set, Add and Get. Buttons get the script's handler methods as click
 * listeners, so each script must exist before the buttons that call it. Each field name passed as
 * a string must match a field on that script, or Scene.Field throws an ArgumentException naming
 * the type and the field.
 */
using com.ixvoto.armory;
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.treasure;
using com.ixvoto.gameplay.ui;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using static Example.Scene;
using CombatAttackDiceRollerUI = com.ixvoto.gameplay.combat.AttackDiceRollerUI;

namespace Example
{
    /// <summary>
    /// The quest scene's user interface: each panel with the buttons, texts and child objects its script looks up.
    /// Objects are named by the field that holds them (prefixed by the panel where several panels have the same field).
    /// </summary>
    internal static class Interface
    {
        /// <summary>
        /// Each builder only adds children to the canvas it is given, so the builders share no
        /// state; the call order decides the order in which the panels become the canvas's
        /// children.
        /// </summary>
        public static void Build(Transform canvas)
        {
            ActionButtons(canvas);
            MovementDiceRoll(canvas);
            AttackDisplay(canvas);
            SpellDraft(canvas);
            MessageBox(canvas);
            TreasureSearch(canvas);
            TrapDisplays(canvas);
            SpellDisplays(canvas);
            ElixirSelector(canvas);
            InventoryPanels(canvas);
            // The generic argument picks the result script, the next argument names the root
            // object, and the third names both the panel child and the script field it fills.
            MissionResult<MissionSuccessUI>(canvas, "missionSuccess", "missionSuccessPanel", "Mission successful: the quest is completed.");
            MissionResult<MissionFailedUI>(canvas, "missionFailed", "missionFailedPanel", "Mission failed: all heroes have fallen.");
        }

        private static void ActionButtons(Transform canvas)
        {
            GameObject panel = New("actionButtons", canvas);
            // The script is added first because the handler method groups passed to Button below
            // need an instance to bind to.
            ActionsButttonUI ui = panel.AddComponent<ActionsButttonUI>();
            // The movement button is kept in a variable because its two text labels are created as
            // its children further down.
            Button movement = Button("movementButton", panel.transform, ui.MovementButtonClicked);
            Set(ui, "movementButton", movement);
            Set(ui, "attackButton", Button("attackButton", panel.transform, ui.AttackButtonClicked));
            Set(ui, "castSpellButton", Button("castSpellButton", panel.transform));
            Set(ui, "searchForTreasureButton", Button("searchForTreasureButton", panel.transform, ui.SearchForTreasureButtonClicked));
            Set(ui, "searchForTrapsButton", Button("searchForTrapsButton", panel.transform, ui.SearchForTrapsButtonClicked));
            Set(ui, "searchForSecretDoorsButton", Button("searchForSecretDoorsButton", panel.transform, ui.SearchForSecretDoorsButtonClicked));
            Set(ui, "disarmTrapButton", Button("disarmTrapButton", panel.transform));
            Set(ui, "endTurnButton", Button("endTurnButton", panel.transform, ui.EndTurnButtonClicked));
            // An RGB of (1, 0.8, 0.2) with full alpha, an orange-yellow.
            Set(ui, "selectedActionColor", new Color(1f, 0.8f, 0.2f));
            Set(ui, "movementButtonTextNormal", Text("movementButtonTextNormal", movement.transform, "Move"));
            // The text is left empty, the default of Scene.Text, until the script writes to it.
            Set(ui, "movementButtonTextRemaining", Text("movementButtonTextRemaining", movement.transform));
        }

        private static void MovementDiceRoll(Transform canvas)
        {
            GameObject root = New("movementDiceRoll", canvas);
            GameObject panel = New("diceRollPanel", root.transform);
            // Add takes name/value pairs: here the panel, four dice and a result text, all of them
            // children of the panel and not of the root.
            Add<MovementDiceRollUI>(root, "diceRollPanel", panel, "dice", Dice(panel.transform, 4),
                "rollResultText", Text("rollResultText", panel.transform));
        }

        private static void AttackDisplay(Transform canvas)
        {
            GameObject display = New("attackDisplay", canvas);
            AttackDisplayUI ui = display.AddComponent<AttackDisplayUI>();
            // The prefab comes from Engine.CreatePrefab, and its text child is made next without
            // being stored in any field, so it exists only as part of the prefab.
            GameObject resultPrefab = Prefab("attackResult");
            Text("attackResultText", resultPrefab.transform);
            Set(ui, "attackerNameText", Text("attackerNameText", display.transform));
            Set(ui, "defenderNameText", Text("defenderNameText", display.transform));
            // The attacker and defender each get their own roller object, and each roller holds
            // eight dice from DiceRoller.
            Set(ui, "attackerDiceRoller", DiceRoller<AttackDiceRollerUI>("attackerDice", display.transform));
            Set(ui, "defenderDiceRoller", DiceRoller<AttackDiceRollerUI>("defenderDice", display.transform));
            Set(ui, "rollButton", Button("attackDisplay.rollButton", display.transform, ui.RollAttackClicked));
            Set(ui, "closeButton", Button("attackDisplay.closeButton", display.transform, ui.CloseClicked));
            Set(ui, "attackResultsParent", New("attackResults", display.transform));
            Set(ui, "attackResultsPrefab", resultPrefab);
            Set(ui, "attackerInfo", ActorInfo("attackerInfo", display.transform));
            Set(ui, "defenderInfo", ActorInfo("defenderInfo", display.transform));
            // An array with one blank clip, since Sound returns a new AudioClip with nothing in
            // it.
            Set(ui, "damageAudioClips", new[] { Sound() });
        }

        /// <summary>
        /// Every child name starts with the given name, so the attacker and defender panels get
        /// distinct objects, for example "attackerInfo.mindPointsText" and
        /// "defenderInfo.mindPointsText"; modelPos is the Transform of an empty child.
        /// </summary>
        private static CombatActorInfoUI ActorInfo(string name, Transform parent)
        {
            GameObject info = New(name, parent);
            return Add<CombatActorInfoUI>(info,
                "attackDiceText", Text(name + ".attackDiceText", info.transform),
                "defendDiceText", Text(name + ".defendDiceText", info.transform),
                "mindPointsText", Text(name + ".mindPointsText", info.transform),
                "bodyPointsText", Text(name + ".bodyPointsText", info.transform),
                "modelPos", New(name + ".modelPos", info.transform).transform);
        }

        /// <summary>
        /// T only needs the fields dice, diceRollAudio and diceShakeAudio; each call makes eight
        /// dice under the new roller object, plus two blank audio clips.
        /// </summary>
        private static T DiceRoller<T>(string name, Transform parent) where T : MonoBehaviour
        {
            GameObject roller = New(name, parent);
            return Add<T>(roller, "dice", Dice(roller.transform, 8), "diceRollAudio", Sound(), "diceShakeAudio", Sound());
        }

        private static void SpellDraft(Transform canvas)
        {
            GameObject draft = New("spellDraft", canvas);
            // The array order sets the order of the spellGroups array the draft script receives,
            // and each name builds that group's object names, for example "fireSpellGroup" and
            // "fireSpellsButton".
            string[] families = { "air", "earth", "fire", "water" };
            HeroSpellDraftSpellGroupUI[] groups = new HeroSpellDraftSpellGroupUI[families.Length];
            for (int i = 0; i < families.Length; i++)
            {
                GameObject group = New(families[i] + "SpellGroup", draft.transform);
                groups[i] = group.AddComponent<HeroSpellDraftSpellGroupUI>();
                // The method group is bound to groups[i] at the moment the delegate is made, so
                // each button calls its own group's SelectClicked and the loop index is never
                // captured.
                Set(groups[i], "selectButton", Button(families[i] + "SpellsButton", group.transform, groups[i].SelectClicked));
                Set(groups[i], "familyText", Text(families[i] + "SpellsText", group.transform));
            }
            // The draft script is added only after the loop, because its spellGroups field takes
            // the filled array of all four group scripts.
            Add<HeroSpellDraftUI>(draft, "spellGroups", groups, "instructionText", Text("spellDraftInstructionText", draft.transform),
                "phase1WizardPickInstructions", "Wizard: choose a spell family.",
                "phase2ElfPickInstructions", "Elf: choose a spell family; the Wizard takes the two left.",
                "phase3draftCompleteInstructions", "The spell draft is complete.",
                "delayBeforeCloseDialog", 2f);
        }

        private static void MessageBox(Transform canvas)
        {
            GameObject root = New("messageBox", canvas);
            MessageBoxUI ui = root.AddComponent<MessageBoxUI>();
            // The texts and buttons go under this panel child, not under the root that carries the
            // script.
            GameObject panel = New("messageBoxPanel", root.transform);
            Set(ui, "messageBoxPanel", panel);
            Set(ui, "titleText", Text("messageTitleText", panel.transform));
            Set(ui, "messageText", Text("messageText", panel.transform));
            Set(ui, "yesButton", Button("messageBox.yesButton", panel.transform, ui.YesClicked));
            Set(ui, "noButton", Button("messageBox.noButton", panel.transform, ui.NoClicked));
            Set(ui, "closeButton", Button("messageBox.closeButton", panel.transform, ui.CloseClicked));
        }

        private static void TreasureSearch(Transform canvas)
        {
            GameObject root = New("treasureSearch", canvas);
            TreasureSearchUI ui = root.AddComponent<TreasureSearchUI>();
            // The card and the close button both sit under mainDisplay, and the card's header,
            // image and body sit under the card.
            GameObject display = New("treasureSearch.mainDisplay", root.transform);
            GameObject card = New("treasureCard", display.transform);
            Set(ui, "mainDisplay", display);
            Set(ui, "cardGameObject", card);
            // A one-second delay value held by the script.
            Set(ui, "delayBeforeCardFlip", 1f);
            Set(ui, "cardHeader", Text("treasureCardHeader", card.transform));
            Set(ui, "cardImage", New("treasureCardImage", card.transform).AddComponent<Image>());
            Set(ui, "cardBody", Text("treasureCardBody", card.transform));
            Set(ui, "closeButton", Button("treasureSearch.closeButton", display.transform, ui.CloseClicked));
            Set(ui, "dealCard", Sound());
        }

        private static void TrapDisplays(Transform canvas)
        {
            // TrapDisplay cannot name each trap type's handlers, so it hands back the roll and
            // close buttons through out parameters, and the listeners are attached here once the
            // typed script exists.
            SpearTrapDisplayUI spear = TrapDisplay<SpearTrapDisplayUI>(canvas, "spearTrapDisplay", out Button spearRoll, out Button spearClose);
            spearRoll.onClick.AddListener(spear.RollClicked);
            spearClose.onClick.AddListener(spear.CloseClicked);

            FallingBlockTrapDisplayUI fallingBlock = TrapDisplay<FallingBlockTrapDisplayUI>(canvas, "fallingBlockTrapDisplay", out Button blockRoll, out Button blockClose);
            blockRoll.onClick.AddListener(fallingBlock.RollClicked);
            blockClose.onClick.AddListener(fallingBlock.CloseClicked);

            JumpTrapDisplayUI jump = TrapDisplay<JumpTrapDisplayUI>(canvas, "jumpTrapDisplay", out Button jumpRoll, out Button jumpClose);
            jumpRoll.onClick.AddListener(jump.RollClicked);
            jumpClose.onClick.AddListener(jump.CloseClicked);

            DisarmTrapDisplayUI disarm = TrapDisplay<DisarmTrapDisplayUI>(canvas, "disarmTrapDisplay", out Button disarmRoll, out Button disarmClose);
            disarmRoll.onClick.AddListener(disarm.RollClicked);
            disarmClose.onClick.AddListener(disarm.CloseClicked);
            // This relies on TrapDisplay having set UIGameObject to the panel: the status text is
            // read back from that field and placed under the panel.
            Set(disarm, "statusText", Text("disarmTrapStatusText", Get<GameObject>(disarm, "UIGameObject").transform));
            Set(disarm, "dwarfDisarmText", "The Dwarf tries to disarm the trap: any roll but a black shield succeeds.");
            Set(disarm, "toolkitDisarmText", "The hero tries to disarm the trap with the toolkit: any roll but a skull succeeds.");

            // The Quest 13 falling block is built by hand instead of with TrapDisplay, because its
            // script takes one die directly in its dice field plus its own audio clips, rather
            // than a separate dice roller.
            GameObject quest13 = New("fallingBlockTrapDisplayQuest13", canvas);
            FallingBlockTrapDisplayUIQuest13 block13 = quest13.AddComponent<FallingBlockTrapDisplayUIQuest13>();
            GameObject dice = New("fallingBlockTrapDisplayQuest13.dice", quest13.transform);
            GameObject panel = New("fallingBlockTrapDisplayQuest13.panel", quest13.transform);
            Set(block13, "AttackDiceGameObject", dice);
            Set(block13, "UIGameObject", panel);
            Set(block13, "dice", Dice(dice.transform, 1));
            Set(block13, "rollButton", Button("fallingBlockTrapDisplayQuest13.rollButton", panel.transform, block13.RollClicked));
            Set(block13, "closeButton", Button("fallingBlockTrapDisplayQuest13.closeButton", panel.transform, block13.CloseClicked));
            Set(block13, "diceRollAudio", Sound());
            Set(block13, "diceShakeAudio", Sound());
        }

        // A trap's roll display: the dice (shown while rolling) and a panel with the roll and close buttons.
        private static T TrapDisplay<T>(Transform canvas, string name, out Button roll, out Button close) where T : MonoBehaviour
        {
            GameObject root = New(name, canvas);
            GameObject dice = New(name + ".dice", root.transform);
            GameObject panel = New(name + ".panel", root.transform);
            roll = Button(name + ".rollButton", panel.transform);
            close = Button(name + ".closeButton", panel.transform);
            // The roller sits under the dice object and holds eight dice, so T needs the fields
            // diceRoller, AttackDiceGameObject, UIGameObject, rollButton and closeButton.
            return Add<T>(root, "diceRoller", DiceRoller<CombatAttackDiceRollerUI>(name + ".diceRoller", dice.transform),
                "AttackDiceGameObject", dice, "UIGameObject", panel, "rollButton", roll, "closeButton", close);
        }

        private static void SpellDisplays(Transform canvas)
        {
            // This card and the targeted card below keep their close buttons in no field; the
            // button only calls CloseDialog.
            GameObject card = New("spellCastCard", canvas);
            SpellCastCardDisplayUI cardUi = card.AddComponent<SpellCastCardDisplayUI>();
            // SpellCard puts the header, image and description straight under the script's own
            // object, with the panel name as prefix so the three spell panels' objects stay
            // distinct.
            SpellCard(cardUi, "spellCastCard");
            Button("spellCastCard.closeButton", card.transform, cardUi.CloseDialog);

            GameObject targeted = New("spellCastCardWithTarget", canvas);
            SpellCastCardWithTargetDisplayUI targetedUi = targeted.AddComponent<SpellCastCardWithTargetDisplayUI>();
            SpellCard(targetedUi, "spellCastCardWithTarget");
            Set(targetedUi, "modelPos", New("spellCastCardWithTarget.modelPos", targeted.transform).transform);
            Set(targetedUi, "targetName", Text("spellTargetName", targeted.transform));
            Button("spellCastCardWithTarget.closeButton", targeted.transform, targetedUi.CloseDialog);

            GameObject attack = New("spellAttack", canvas);
            SpellAttackWithMovementDiceDefenseUI attackUi = attack.AddComponent<SpellAttackWithMovementDiceDefenseUI>();
            SpellCard(attackUi, "spellAttack");
            Set(attackUi, "closeButton", Button("spellAttack.closeButton", attack.transform, attackUi.CloseDialog));
            Set(attackUi, "rollResultsText", Text("spellAttack.rollResultsText", attack.transform));
            // Two dice under a child named "spellAttack.dice".
            Set(attackUi, "dice", Dice(New("spellAttack.dice", attack.transform).transform, 2));
            Set(attackUi, "diceShaking", Sound());
            Set(attackUi, "diceRoll", Sound());

            GameObject breakSpell = New("breakSpell", canvas);
            BreakSpellUI breakUi = breakSpell.AddComponent<BreakSpellUI>();
            GameObject panel = New("breakSpellPanel", breakSpell.transform);
            Set(breakUi, "breakSpellPanel", panel);
            Set(breakUi, "headerText", Text("breakSpell.headerText", panel.transform));
            Set(breakUi, "messageText", Text("breakSpell.messageText", panel.transform));
            Set(breakUi, "rollResultsText", Text("breakSpell.rollResultsText", panel.transform));
            // Nine dice, named die0 to die8, go straight under the panel.
            Set(breakUi, "dice", Dice(panel.transform, 9));
            Set(breakUi, "closeButton", Button("breakSpell.closeButton", panel.transform, breakUi.CloseClicked));
        }

        /// <summary>
        /// Takes any MonoBehaviour, so it serves all three spell scripts as long as each has
        /// headerText, spellImage and descriptionText fields.
        /// </summary>
        private static void SpellCard(MonoBehaviour ui, string name)
        {
            Set(ui, "headerText", Text(name + ".headerText", ui.transform));
            Set(ui, "spellImage", New(name + ".spellImage", ui.transform).AddComponent<Image>());
            Set(ui, "descriptionText", Text(name + ".descriptionText", ui.transform));
        }

        private static void ElixirSelector(Transform canvas)
        {
            GameObject selector = New("elixirOfLifeSelector", canvas);
            ElixirOfLifeHeroSelectorUI ui = selector.AddComponent<ElixirOfLifeHeroSelectorUI>();
            // Each hero has its own button and its own handler on the selector script.
            Set(ui, "barbarianButton", Button("barbarianButton", selector.transform, ui.BarbarianSelected));
            Set(ui, "dwarfButton", Button("dwarfButton", selector.transform, ui.DwarfSelected));
            Set(ui, "elfButton", Button("elfButton", selector.transform, ui.ElfSelected));
            Set(ui, "wizardButton", Button("wizardButton", selector.transform, ui.WizardSelected));
        }

        private static void InventoryPanels(Transform canvas)
        {
            GameObject inventory = New("inventory", canvas);
            InventoryUI ui = inventory.AddComponent<InventoryUI>();
            GameObject transfer = New("goldTransferPanel", inventory.transform);
            Set(ui, "goldTransferPanel", transfer);
            Set(ui, "goldTransferText", Text("goldTransferText", transfer.transform));
            // The slider sits on its own child under the transfer panel; the confirm and cancel
            // buttons below are wired to handlers but stored in no field.
            Set(ui, "goldAmountSlider", New("goldAmountSlider", transfer.transform).AddComponent<Slider>());
            Button("goldTransferConfirmButton", transfer.transform, ui.ConfirmGoldTransferClicked);
            Button("goldTransferCancelButton", transfer.transform, ui.CancelGoldTransferClicked);

            // One inventory panel is built for each hero that GetNormalCharacterTypes returns
            // (Barbarian, Dwarf, Elf and Wizard), named from the enum value, for example
            // "DwarfInventory".
            foreach (HeroType heroType in HeroTypeUtils.GetNormalCharacterTypes())
            {
                string hero = heroType.ToString();
                GameObject panel = New(hero + "Inventory", inventory.transform);
                GameObject gold = New(hero + "Gold", panel.transform);
                gold.AddComponent<InventoryGoldUI>();
                New(hero + "GoldDragItem", gold.transform).AddComponent<InventoryGoldDragItem>();
                // Slot i takes the EquipLocation whose value is i, so this builds one slot for
                // each of the locations valued 0 to 3.
                EquipmentSlotUI[] equipment = new EquipmentSlotUI[4];
                for (int i = 0; i < equipment.Length; i++)
                {
                    EquipLocation location = (EquipLocation)i;
                    // The name joins the hero, the location's enum name and "Slot".
                    GameObject slot = New(hero + location + "Slot", panel.transform);
                    equipment[i] = Add<EquipmentSlotUI>(slot, "icon", Icon(slot.transform), "equipLocation", location);
                    // The drag item is created after the icon, so it comes later among the slot's
                    // children; its name extends the slot's, giving "<slot name>DragItem".
                    New(slot.name + "DragItem", slot.transform).AddComponent<InventoryDragItem>();
                }
                // Six bag slots, numbered from 0, so the last Elf slot is "ElfInventorySlot5".
                InventorySlotUI[] slots = new InventorySlotUI[6];
                for (int i = 0; i < slots.Length; i++)
                {
                    GameObject slot = New(hero + "InventorySlot" + i, panel.transform);
                    slots[i] = Add<InventorySlotUI>(slot, "icon", Icon(slot.transform));
                    New(slot.name + "DragItem", slot.transform).AddComponent<InventoryDragItem>();
                }
                // The hero script is added last because it takes both slot arrays, and its
                // goldText is a child of the gold object, not of the panel.
                Add<InventoryHeroUI>(panel, "heroType", heroType, "heroNameText", Text(hero + "NameText", panel.transform),
                    "goldText", Text(hero + "GoldText", gold.transform), "equipmentSlots", equipment, "inventorySlots", slots);
            }
            // A single consume slot is made after the loop and shared by all four hero panels.
            New("consumeSlot", inventory.transform).AddComponent<ConsumeSlotUI>();
        }

        /// <summary>
        /// The icon's names come from the slot's name, so slot "DwarfInventorySlot0" gets
        /// "DwarfInventorySlot0Icon", and inside it the text "DwarfInventorySlot0Item"; the Image
        /// sits on the icon object itself.
        /// </summary>
        private static InventoryItemIcon Icon(Transform slot)
        {
            GameObject icon = New(slot.name + "Icon", slot);
            return Add<InventoryItemIcon>(icon, "iconImage", icon.AddComponent<Image>(), "itemNameText", Text(slot.name + "Item", icon.transform));
        }

        private static void MissionResult<T>(Transform canvas, string name, string panelField, string message) where T : NetworkBehaviour
        {
            GameObject root = New(name, canvas);
            GameObject panel = New(panelField, root.transform);
            Text(name + "Text", panel.transform, message);
            // The root gets a Mirror NetworkIdentity before the NetworkBehaviour script is added
            // to the same object.
            root.AddComponent<NetworkIdentity>();
            // panelField is both the child's name and the name of the script field it fills, for
            // example "missionFailedPanel".
            Add<T>(root, panelField, panel);
        }
    }
}
