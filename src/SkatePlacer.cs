/*
 * Trigger checkpoint of the skate course that reacts only to the local player, and only while the
 * player has a left skate object. A starter placer starts the match, an ender wins it and sends
 * the access key through a command, and any other placer advances the course. Afterwards the
 * client hides the touched placer.
 */
using Mirror;
using UnityEngine;

public class SkatePlacer : NetworkBehaviour
{
    public SkatePark SkatePark;
    public Vector2 timeToAddRange;
    public bool isStarter;
    public bool isEnder;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
        if (ReferenceManager.Instance.playerMovments.GetComponent<ControllerModifier>().leftSkateObject == null) return;

        if(!GameConfig.Get().IsServer() && isStarter)
        {

            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
            SkatePark.StartMatch(GetAddTime());

        }
        else if (isEnder)
        {
            if (!GameConfig.Get().IsServer())
            {


                if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
                SkatePark.WonGame();
                ReferenceManager.Instance.playerMovments.CmdFireForMe(PlayerData.Get().accesskey);
            }
        }
        else
        {
            if (GameConfig.Get().IsServer()) return;
            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
            SkatePark.GoNextPlacer(GetAddTime());
     
        }

        
        // Hiding the touched placer means it triggers once until SkatePark shows it again.
        if (!GameConfig.Get().IsServer())
        {
            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject) return;
            this.gameObject.SetActive(false);
        }

    }

    int GetAddTime()
    {
        // Bonus seconds move from x to y as totalWin rises toward 120; Lerp clamps and the cast
        // truncates. For example, x 30, y 10 and 60 wins give 20, and 120 or more wins give 10.
        return (int)Mathf.Lerp(timeToAddRange.x, timeToAddRange.y,(float) SkatePark.totalWin/ 120f);
    }
}
