using com.ixvoto.common.utility;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.menu.common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// This class is responsible for controlling the attack display interface.
    /// It is used interactively with any HeroAttacker back end object.
    /// </summary>
    public class AttackDisplayUI : MonoBehaviour
    {
        [Header("Name Text Controls")]
        [SerializeField] private TMP_Text attackerNameText;
        [SerializeField] private TMP_Text defenderNameText;

        [Header("Dice Roller Controls")]
        [SerializeField] private AttackDiceRollerUI attackerDiceRoller;
        [SerializeField] private AttackDiceRollerUI defenderDiceRoller;
        
        [Header("Button Controls")]
        [SerializeField] private Button rollButton;
        [SerializeField] private Button closeButton;

        [Header("Attack Results Region")]
        [SerializeField] private GameObject attackResultsParent;
        [SerializeField] private GameObject attackResultsPrefab;

        [Header("Combat Actor Info Regions")]
        [SerializeField] private CombatActorInfoUI attackerInfo;
        [SerializeField] private CombatActorInfoUI defenderInfo;

        [SerializeField] private AudioClip[] damageAudioClips = null;

        /// <summary>
        /// Carries the attack roll's damage to the defend roll that follows, so the attack
        /// coroutine must finish first. Example: 3 attack and 1 defense gives 2 damage.
        /// </summary>
        private int damageThisAttack;

        SoundEffectPlayer soundEffects = null;

        /// <summary>
        /// The hero in the fight, whether attacking or defending. Its HeroAttacker receives every
        /// completion notice.
        /// </summary>
        HeroActor heroActor;

        private void Awake()
        {
            soundEffects = FindObjectOfType<SoundEffectPlayer>();
            // The panel stays hidden until a sequence starts.
            DisableAllControls();
        }

        /// <summary>
        /// Start the display process in a defensive capacity.
        /// 
        /// Used for when an AI enemy attacks, and only the combat display UI must display the interface.
        /// </summary>
        public void StartDefend(HeroActor heroActor, EnemyActor enemyActor)
        {
            // Roles are swapped here: the enemy fills the attacker side and the hero the defender
            // side.
            this.heroActor = heroActor;

            // disable each of the UI elements but the stats
            attackerDiceRoller.DisableAllDice();
            defenderDiceRoller.DisableAllDice();
            DestroyAttackResults();

            attackerInfo.SetActor(enemyActor.GetComponent<EnemyStats>());
            defenderInfo.SetActor(heroActor.GetComponent<HeroStats>());

            attackerNameText.text = enemyActor.EnemyName;
            defenderNameText.text = heroActor.HeroName;

            // enable all of the elements of the combat component except the button controls and the results
            EnableCoreUI();

            // Close stays hidden until EndAttackSequence.
            SetCloseButtonState(false);

            // force do not roll attack -- for defending
            SetRollButtonState(false);
        }

        /// <summary>
        /// Start the display process in an attack capacity
        /// 
        /// Used for when any source, including an AI enemy or the current player attacks.
        /// 
        /// The local player must instantiate the sequence and display the results.
        /// </summary>
        /// <param name="heroActor"></param>
        /// <param name="enemyActor"></param>
        public void StartAttack(HeroActor heroActor, EnemyActor enemyActor, bool displayControls)
        {
            // displayControls decides whether this client gets the roll button.
            this.heroActor = heroActor;

            // disable each of the UI elements but the stats
            attackerDiceRoller.DisableAllDice();
            defenderDiceRoller.DisableAllDice();
            DestroyAttackResults();

            attackerInfo.SetActor(heroActor.GetComponent<HeroStats>());
            defenderInfo.SetActor(enemyActor.GetComponent<EnemyStats>());

            attackerNameText.text = heroActor.HeroName;
            defenderNameText.text = enemyActor.EnemyName;

            // enable all of the elements of the combat component except the button controls and the results
            EnableCoreUI();

            // EnableCoreUI also shows both buttons, so their states must be set after it.
            SetCloseButtonState(false);

            // the hero roll button controlled by caller
            SetRollButtonState(displayControls);
        }

        public void EndAttackSequence()
        {
            SetCloseButtonState(true);
        }

        /// <summary>
        /// Called when the attacker pushes the roll button
        /// </summary>
        public void RollAttackClicked()
        {
            soundEffects.PlayDefaultButtonClick();

            // tell the hero controller the rolled the attack
            heroActor.GetComponent<HeroAttacker>().RequestedRollAttack();

            // Hidden after the request, so one click sends one request.
            SetRollButtonState(false);
        }

        /// <summary>
        /// Called when the player pushes the close button
        /// </summary>
        public void CloseClicked()
        {
            soundEffects.PlayDefaultButtonClick();

            // not used beyond local display...
            DisableAllControls();
        }

        /// <summary>
        /// Called when the hero rolls for attack
        /// </summary>
        public void HeroRollAttack(CombatDie.Faces[] heroAttack)
        {
            StartCoroutine(RollAttackAsHero(heroAttack));
        }

        /// <summary>
        /// Called when Enemy rolls for attack
        /// </summary>
        public void EnemyRollAttack(CombatDie.Faces[] enemyAttack)
        {
            StartCoroutine(RollAttackAsEnemy(enemyAttack));
        }

        // show the enemy attack roll and its potential damage
        private IEnumerator RollAttackAsEnemy(CombatDie.Faces[] enemyAttack)
        {
            // The attacker roller is used for the enemy too, since in StartDefend the enemy sits
            // on the attacker side.
            yield return attackerDiceRoller.DisplayRoll(enemyAttack);

            yield return new WaitForSeconds(1f);

            CombatDiceRoll diceRoll = new CombatDiceRoll(enemyAttack);
            GameObject go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);

            go.GetComponentInChildren<TMP_Text>().text = $"{diceRoll.EnemyAttackDamage} Potential Damage";

            damageThisAttack = diceRoll.EnemyAttackDamage;

            // The notice is sent only after the dice land plus 1s and 3s of pauses.
            yield return new WaitForSeconds(3f);

            heroActor.GetComponent<HeroAttacker>().NotifyHeroAttackRollCompleted();
        }

        // show the hero attack roll and its potential damage
        private IEnumerator RollAttackAsHero(CombatDie.Faces[] heroAttack)
        {
            yield return attackerDiceRoller.DisplayRoll(heroAttack);

            yield return new WaitForSeconds(1f);

            CombatDiceRoll diceRoll = new CombatDiceRoll(heroAttack);
            GameObject go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);

            go.GetComponentInChildren<TMP_Text>().text = $"{diceRoll.HeroAttackDamage} Potential Damage";

            damageThisAttack = diceRoll.HeroAttackDamage;            

            yield return new WaitForSeconds(3f);

            heroActor.GetComponent<HeroAttacker>().NotifyHeroAttackRollCompleted();
        }

        public void EnemyRollDefend(CombatDie.Faces[] enemyDefend)
        {
            StartCoroutine(RollDefendAsEnemy(enemyDefend));
        }

        public void HeroRollDefend(CombatDie.Faces[] heroDefend)
        {
            StartCoroutine(RollDefendAsHero(heroDefend));
        }

        private IEnumerator RollDefendAsHero(CombatDie.Faces[] heroDefend)
        {
            yield return defenderDiceRoller.DisplayRoll(heroDefend);

            yield return new WaitForSeconds(1f);

            CombatDiceRoll diceRoll = new CombatDiceRoll(heroDefend);
            GameObject go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);

            go.GetComponentInChildren<TMP_Text>().text = $"{diceRoll.HeroDefendDamage} Potential Defense";

            // Defense is subtracted from the stored attack damage. A result of zero or less shows
            // "No Damage Taken".
            int damageDealt = damageThisAttack - diceRoll.HeroDefendDamage;

            if (damageDealt > 0)
            {
                go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);
                go.GetComponentInChildren<TMP_Text>().text = $"{damageDealt} Damage";

                // play some damage sounds
                for (int i = 0; i < damageDealt; i++)
                {
                    // One sound per damage point, 0.25s apart in unscaled time. Example: 3 damage
                    // plays 3 clips over 0.75s.
                    soundEffects.PlayAudio(damageAudioClips[Random.Range(0, damageAudioClips.Length)]);
                    yield return new WaitForSecondsRealtime(0.25f);
                }
            }
            else
            {
                go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);
                go.GetComponentInChildren<TMP_Text>().text = $"No Damage Taken";
            }

            heroActor.GetComponent<HeroAttacker>().NotifyEnemyRollDefendCompleted();
        }

        // show the defensive roll of the enemy and the resulting damage
        private IEnumerator RollDefendAsEnemy(CombatDie.Faces[] enemyDefend)
        {
            yield return defenderDiceRoller.DisplayRoll(enemyDefend);

            yield return new WaitForSeconds(1f);

            CombatDiceRoll diceRoll = new CombatDiceRoll(enemyDefend);
            GameObject go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);

            go.GetComponentInChildren<TMP_Text>().text = $"{diceRoll.EnemyDefendDamage} Potential Defense";

            int damageDealt = damageThisAttack - diceRoll.EnemyDefendDamage;

            if (damageDealt > 0)
            {
                go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);
                go.GetComponentInChildren<TMP_Text>().text = $"{damageDealt} Damage";

                // play some damage sounds
                for (int i = 0; i < damageDealt; i++)
                {
                    soundEffects.PlayAudio(damageAudioClips[Random.Range(0, damageAudioClips.Length)]);
                    yield return new WaitForSecondsRealtime(0.25f);
                }
            }
            else
            {
                go = attackResultsPrefab.InstantiateAtPosition(attackResultsParent.transform);
                go.GetComponentInChildren<TMP_Text>().text = $"No Damage Taken";
            }

            heroActor.GetComponent<HeroAttacker>().NotifyEnemyRollDefendCompleted();
        }

        public void EnemyTakeDamage(int damageAmount)
        {
            heroActor.GetComponent<HeroAttacker>().NotifyEnemyTakeDamageCompleted();
        }

        public void HeroTakeDamage(int damageAmount)
        {
            heroActor.GetComponent<HeroAttacker>().NotifyEnemyTakeDamageCompleted();
        }

        /// <summary>
        /// internal function to hide all of the controls
        /// </summary>
        private void DisableAllControls()
        {
            // Hides every direct child, including the buttons, which are null-checked here only.
            DisableCoreUI();

            if (rollButton != null)
            {
                rollButton.gameObject.SetActive(false);
            }

            if (closeButton != null)
            {
                closeButton.gameObject.SetActive(false);
            }
        }

        private void DisableCoreUI()
        {
            // Only direct children are toggled. Deeper objects keep their own active state.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        private void EnableCoreUI()
        {
            // This also activates the roll and close buttons, so callers set their states
            // afterwards.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
        }

        private void DestroyAttackResults()
        {
            // Destroy takes effect at the end of the frame, so counting down keeps every index
            // valid.
            for (int i = attackResultsParent.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(attackResultsParent.transform.GetChild(i).gameObject);
            }
        }

        private void SetCloseButtonState(bool state)
        {
            closeButton.gameObject.SetActive(state);
        }

        public void SetRollButtonState(bool state)
        {
            rollButton.gameObject.SetActive(state);
        }
    }
}
