/*
 * Animation event callbacks for registration: part two's start swaps the animator bools, shows its
 * panel and sets backwardCounter to 1; part three's sets 2.
 */
using UnityEngine;

public class Ui_Animation_events : MonoBehaviour
{
    public void part2startEvent()
    {
        Login_Register_UIhandler.Inctance.RegisterAnimator.SetBool("Part1Run", false);
        Login_Register_UIhandler.Inctance.RegisterParts[1].SetActive(true);
        Login_Register_UIhandler.Inctance.RegisterAnimator.SetBool("Part2Run", true);
        Login_Register_UIhandler.Inctance.backwardCounter = 1;
    }
    public void part3startEvent()
    {
        Login_Register_UIhandler.Inctance.backwardCounter = 2;
    }
}
