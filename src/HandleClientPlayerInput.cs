/*
 * On client simulation worlds, in the ghost input group, copies the left mouse button and the main
 * camera's rotation into ClientPlayerInput, only on entities the local client owns.
 */
using Unity.Entities;
using Unity.NetCode;
using UnityEngine;

// Fills the local player's input each frame for TriggerPlayerAbilities.
[UpdateInGroup(typeof(GhostInputSystemGroup))]
[WorldSystemFilter(WorldSystemFilterFlags.ClientSimulation)]
public partial class HandleClientPlayerInput : SystemBase
{
    protected override void OnUpdate()
    {
        foreach (var playerInput in SystemAPI.Query<RefRW<ClientPlayerInput>>().WithAll<GhostOwnerIsLocal>())
        {
            playerInput.ValueRW.IsUsingAbility = Input.GetMouseButton(0);
            playerInput.ValueRW.ClientCameraRotation = Camera.main.transform.rotation;
        }
    }
}
