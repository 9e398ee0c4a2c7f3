/*
 * Simulates stealing against an in-memory set of players keyed by UID. FindStealTargets offers
 * three targets per call. These are up to three distinct random players, other than the current
 * one, with at least 5000 customers, topped up with fixed placeholder targets. StealFromTarget
 * applies a chosen target by taking a shield from a shielded player or otherwise subtracting
 * customers. Both methods update the public counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SYRIVO.GameShared;

namespace Simulator
{
    class Stealing
    {
        Dictionary<string, SimPlayer> m_players;

        int stealing_threshold_period_hours = 2;
        int stealing_lastActive = 5 * 24;
        int stealing_customersMin = 5000;
        int stealing_customerKing = 20 * 1000;
        int stealing_placeholderCustomersMin = 5000;
        int stealing_placeholderCustomersMax = 20 * 1000;
        int stealing_stealPercentageOver100k = 30;
        int stealing_stealPercentageUnder100k = 50;

        public int Count;
        public int Placeholders;
        public int FirstSteals;
        public int SecondSteals;
        public int RealSteals;
        public int PlaceholderSteals;
        public int ShieldHit;
        public int CustomersHit;
        public long RealCustomersStolen;
        public long PlaceholderCustomersStolen;

        Runner m_runner;

        public Stealing(Runner runner, List<SimPlayer> players)
        {
            m_players = new Dictionary<string, SimPlayer>();

            foreach (var p in players)
            {
                // A later player with the same UID replaces an earlier one.
                m_players[p.Player.UID] = p;
            }
            m_runner = runner;
        }

        StealTarget CreateTargetDataFromPlayer(SimPlayer p)
        {
            // Players above 100000 customers lose 30 percent and others lose 50 percent. So 200000
            // gives 60000, and exactly 100000 gives 50000.
            var stealValue = p.Player.Customers > 100 * 1000 ?
                p.Player.Customers * stealing_stealPercentageOver100k / 100 :
                p.Player.Customers * stealing_stealPercentageUnder100k / 100;

            // The shield flag is captured here, and StealFromTarget checks the live shield count
            // again.
            return new StealTarget
            {
                Customers = stealValue,
                King = false,
                Name = string.Empty,
                Placeholder = false,
                Revenge = false,
                Shield = p.Player.Shields > 0,
                Uid = p.Player.UID
            };
        } 


        StealTarget CreatePlaceholderTarget()
        {
            // Placeholders carry the midpoint of the placeholder range: (5000 + 20000) / 2 = 12500
            // customers.
            long value = (stealing_placeholderCustomersMin + stealing_placeholderCustomersMax) / 2;
            return new StealTarget
            {
                Customers = value,
                King = false,
                Name = "placeholder",
                Placeholder = true,
                Revenge = false,
                Uid = "placeholder",
                Shield = false
            };
        }
        public List<StealTarget> FindStealTargets()
        {
            Count++;

            var players = new List<SimPlayer>();


            foreach (var p in m_players.Values)
            {
                // This reference comparison keeps the player whose turn it is from appearing as
                // their own target.
                if (p.Player == m_runner.CurrentPlayer.Player)
                {
                    continue;
                }
                if (p.Player.Customers < stealing_customersMin)
                {
                    continue;
                }
                players.Add(p);
            }

            var targets = new List<StealTarget>();


            // Each picked player is removed from the list, so no player appears twice. With fewer
            // than three eligible players, every one of them is used.
            for (int i = 0; players.Count > 0 && i < 3; i++)
            {
                int index = UnityEngine.Random.Range(0, players.Count);

                targets.Add(CreateTargetDataFromPlayer(players[index]));
                players.RemoveAt(index);
            }



            // Placeholders fill the remaining slots, so the list always holds exactly three
            // targets, and Placeholders counts how many were needed.
            while (targets.Count < 3)
            {
                Placeholders++;
                targets.Add(CreatePlaceholderTarget());
            }
            return targets;
        }

        public void StealFromTarget(StealTarget stealTarget)
        {
            PlayerData player = null;

            if (!stealTarget.Placeholder)
            {
                player = m_players[stealTarget.Uid].Player;

                if (player == null)
                {
                    Debug.LogWarning("Could not find steal target player " + stealTarget.Uid);
                }

                if (player.Customers < stealTarget.Customers)
                {
                    Debug.LogWarning("Player does not have enough customers to steal " + stealTarget.Uid);
                }

                // A shielded target costs one shield and no customers; customers come only from
                // unshielded targets.
                if (stealTarget.Shield)
                {
                    if (player.Shields <= 0)
                    {
                        Debug.LogWarning("Player does not have shield to remove" + stealTarget.Uid);
                    }
                    else
                    {
                        player.Shields--;
                        ShieldHit++;
                    }
                }
                else
                {
                    player.Customers -= stealTarget.Customers;
                    RealCustomersStolen += stealTarget.Customers;
                    CustomersHit++;
                } 
                // Counted for every real target, whether the steal hit a shield or customers.
                RealSteals++;
            }
            else
            {
                PlaceholderSteals++;
                // Placeholder steals touch no player and are only tallied.
                PlaceholderCustomersStolen += stealTarget.Customers;
            }
        }
    }
}
