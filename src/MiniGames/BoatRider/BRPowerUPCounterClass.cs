/*
 * Static counter that lets callers spawn a power-up on every powerUpSpawnIn-th call, e.g. every
 * fifth with the default.
 */
using UnityEngine;

namespace MiniGames.BoatRider
{
    public static class BRPowerUPCounterClass
    {
        private static int powerUpCounter = 0;
        public static int powerUpSpawnIn = 5;
        
        public static bool CanSpawn(){
            powerUpCounter++;
            if(powerUpCounter>=powerUpSpawnIn){
                powerUpCounter = 0;
                return true;
            }else{
                return false;
            }
        }
    }
}
