/*
 * Models one combat die with three kinds of face and turns the face shown into 0 or 1 for each of
 * four counts. A skull counts for both hero and enemy attack, a white shield for hero defence and
 * a black shield for enemy defence. Roll picks the face from six weighted sides.
 */
using System;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    [Serializable]
    public class CombatDie
    {
        [Serializable]
        public enum Faces
        {
            Skull,
            WhiteShield,
            BlackShield
        }

        #region properties
        
        public Faces DisplayFace { get; set; }

        public int HeroAttackDamage
        {
            get
            {
                if(DisplayFace == Faces.Skull)
                {
                    return 1;
                }
                return 0;
            }
        }

        public int HeroDefendDamage
        {
            get
            {
                if (DisplayFace == Faces.WhiteShield)
                {
                    return 1;
                }
                return 0;
            }
        }

        public int EnemyAttackDamage
        {
            get
            {
                if (DisplayFace == Faces.Skull)
                {
                    return 1;
                }
                return 0;
            }
        }

        public int EnemyDefendDamage
        {
            get
            {
                if (DisplayFace == Faces.BlackShield)
                {
                    return 1;
                }
                return 0;
            }
        }

        #endregion

        public void Roll()
        {
            // Three skulls, two white shields and one black shield give chances of 1/2, 1/3 and
            // 1/6; the int Range excludes its upper bound, so the index runs from 0 to 5.
            Faces[] faces = new Faces[] { Faces.Skull, Faces.Skull, Faces.Skull, Faces.WhiteShield, Faces.WhiteShield, Faces.BlackShield };
            DisplayFace = faces[UnityEngine.Random.Range(0, faces.Length)];
        }

    }
}
