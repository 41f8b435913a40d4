/*
 * Works out, for the hero on this object, which grid cells it can reach within a step budget and
 * the cell path to a chosen destination. Both queries start from the same source cells: the hero's
 * rounded position, plus neighbouring stairway cells when the hero stands on a stairway. Each
 * query then picks one set of CollisionTest rule arrays from the spell effects active on the hero
 * and hands the search to BFSearch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.traps;
using Mirror;

namespace com.ixvoto.gameplay.movement
{   
    public class HeroMovement : NetworkBehaviour
    {
        
        /// <summary>
        /// PassThroughRock is checked before VeilOfMist, so when both are active and moving has
        /// started, the PassThroughRock arrays are used. With neither active, the default hero
        /// arrays apply.
        /// </summary>
        public Queue<Vector3Int> GetPathToCell(Vector3Int destination)
        {
            Vector3Int[] sourcePositions = GetSourceMovementPositions();

            SpellEffectPassThroughRock passThroughRock = this.GetComponent<SpellEffectPassThroughRock>();
            if (passThroughRock != null && passThroughRock.SpellActive && passThroughRock.MovingStarted)
            {                
                return BFSearch.GeneratePathToPosition(sourcePositions, destination, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_PASSTHROUGHROCK_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_PASSTHROUGHROCK_ARRAY);
            }

            SpellEffectVeilOfMist veilOfMist = this.GetComponent<SpellEffectVeilOfMist>();
            if (veilOfMist != null && veilOfMist.SpellActive && veilOfMist.MovingStarted)
            {
                return BFSearch.GeneratePathToPosition(sourcePositions, destination, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_VEILOFMIST_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_VEILOFMIST_ARRAY);
            }

            return BFSearch.GeneratePathToPosition(sourcePositions, destination, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_ARRAY);
        }

        /// <summary>
        /// Uses the same effect priority as GetPathToCell, but passes the END arrays alongside the
        /// PASS and THROUGH ones, together with the allowedSteps budget.
        /// </summary>
        public Vector3Int[] GetAllowedMovementDestinations(int allowedSteps)
        {
            Vector3Int[] sourcePositions = GetSourceMovementPositions();
            SpellEffectPassThroughRock passThroughRock = this.GetComponent<SpellEffectPassThroughRock>();
            if (passThroughRock != null && passThroughRock.SpellActive && passThroughRock.MovingStarted)
            {                
                return BFSearch.CollectReachableTiles(sourcePositions, allowedSteps, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_PASSTHROUGHROCK_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_END_PASSTHROUGHROCK_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_PASSTHROUGHROCK_ARRAY);
            }

            SpellEffectVeilOfMist veilOfMist = this.GetComponent<SpellEffectVeilOfMist>();
            if (veilOfMist != null && veilOfMist.SpellActive && veilOfMist.MovingStarted)
            {
                return BFSearch.CollectReachableTiles(sourcePositions, allowedSteps, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_VEILOFMIST_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_END_VEILOFMIST_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_VEILOFMIST_ARRAY);
            }
            return BFSearch.CollectReachableTiles(sourcePositions, allowedSteps, CollisionTest.HERO_DISALLOW_MOVEMENT_PASS_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_END_ARRAY, CollisionTest.HERO_DISALLOW_MOVEMENT_THROUGH_ARRAY);
        }

        /// <summary>
        /// The eight offsets are the four straight and four diagonal neighbours on the same y
        /// level. Only neighbours of the hero's own cell are checked. On a straight stairway three
        /// cells long, a hero at one end adds just the middle cell, not the far end.
        /// </summary>
        Vector3Int[] GetSourceMovementPositions()
        {
            Vector3Int[] offsetArray = 
            { 
                    new Vector3Int(   0,  0,  1),
                    new Vector3Int(   0,  0, -1),
                    new Vector3Int(   1,  0,  0),
                    new Vector3Int(  -1,  0,  0),
                    new Vector3Int(  -1,  0, -1),
                    new Vector3Int(  -1,  0,  1),
                    new Vector3Int(   1,  0, -1),
                    new Vector3Int(   1,  0,  1)             
            };

            List<Vector3Int> sourcePositions = new List<Vector3Int>
            {
                Vector3Int.RoundToInt(transform.position)
            };

            // Neighbours are only considered when the hero's own cell is a stairway, so a hero
            // standing beside a stairway starts from its own cell alone.
            if(IsStairwayTile(sourcePositions[0]))
            {
                foreach (Vector3Int vector in offsetArray)
                {
                    if (IsStairwayTile(sourcePositions[0] + vector))
                    {
                        // Add the tile as a source position.
                        sourcePositions.Add(sourcePositions[0] + vector);
                    }
                }
            }

            return sourcePositions.ToArray();
        }



        bool IsStairwayTile(Vector3Int pos)
        {
            return CollisionTest.CellContains(pos, "Stairway");
        }
    }
}
