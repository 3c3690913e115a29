/*
 * Shop trigger that the local player stands in to reach upgrades. It removes itself in games
 * without money and in single-player missions. Entering sets the player's interactStoreZone to
 * this zone and leaving clears it, while the zone's renderers are hidden whenever the player is
 * inside. getUpgradePrice returns the fixed price of each upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreZone : MonoBehaviour
{
    public enum UpgradeType { GPS_DISTANCE, WIND_COMPASS, PHOTO_STORAGE, PROBE, PORTABLE_GAS, RESPAWN_CAR, SCORE_TO_MONEY, HEALTH, BANDWITH, BATTERY, REPLACEMENT_TIRE };

    public int shopIndex;

    private bool isInsideThisZone = false;
    private List<Renderer> renderers = new List<Renderer>();
    private bool showRenderToPlayer = true;

    /// <summary>
    /// Any value not listed returns 0, the same price as SCORE_TO_MONEY.
    /// </summary>
    public static int getUpgradePrice(UpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            case UpgradeType.PHOTO_STORAGE:
                return 100;
            case UpgradeType.GPS_DISTANCE:
                return 200;
            case UpgradeType.PROBE:
                return 300;
            case UpgradeType.WIND_COMPASS:
                return 150;
            case UpgradeType.PORTABLE_GAS:
                return 25;
            case UpgradeType.REPLACEMENT_TIRE:
                return 200;
            case UpgradeType.RESPAWN_CAR:
                return 500;
            case UpgradeType.HEALTH:
                return 15;
            case UpgradeType.BANDWITH:
                return 250;
            case UpgradeType.BATTERY:
                return 200;
            case UpgradeType.SCORE_TO_MONEY:
                return 0;
        }

        return 0;
    }

    private void Start()
    {
        // Destroy takes effect only at the end of the frame, so the renderer gathering below still
        // runs.
        if (!GlobalValues.Instance.moneyEnabled() || GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION)
        {
            Destroy(gameObject);
        }

        if (GetComponent<Renderer>() != null)
        {
            renderers.Add(GetComponent<Renderer>());
        }

        // GetComponentsInChildren also returns this object's own Renderer, so that renderer can
        // appear twice in the list, which is harmless for toggling.
        renderers.AddRange(transform.GetComponentsInChildren<Renderer>());
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the local player's own networked Player counts, because PhotonView.isMine filters
        // out remote copies. An object on the Player layer with a Player component is expected to
        // have a PhotonView.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") && other.gameObject.GetComponent<Player>() != null && other.gameObject.GetComponent<PhotonView>().isMine)
        {
            other.gameObject.GetComponent<Player>().interactStoreZone = this;
            isInsideThisZone = true;

            foreach (Renderer r in renderers)
            {
                r.enabled = false;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") && other.gameObject.GetComponent<Player>() != null && other.gameObject.GetComponent<PhotonView>().isMine)
        {
            // Leaving clears interactStoreZone even when it points at another zone.
            isInsideThisZone = false;

            other.gameObject.GetComponent<Player>().interactStoreZone = null;

            // Renderers come back here only if Update has not hidden them, and Update reconciles
            // visibility on the next frame in any case.
            if (showRenderToPlayer)
            {
                foreach (Renderer r in renderers)
                {
                    r.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// showRenderToPlayer holds the state last applied, so renderers are toggled only when
    /// visibility actually changes.
    /// </summary>
    private void Update()
    {
        // Don't show while inside or without a local player
        if (isInsideThisZone || GameController.Instance.getLocalPlayer() == null)
        {
            if (showRenderToPlayer)
            {

                showRenderToPlayer = false;

                foreach (Renderer r in renderers)
                {
                    r.enabled = false;
                }
            }
        } else
        {
            if (!showRenderToPlayer)               
            {
                showRenderToPlayer = true;

                foreach (Renderer r in renderers)
                {
                    r.enabled = true;
                }
            }
        }
    }
}
