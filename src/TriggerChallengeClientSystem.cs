/*
 * Shows an on-screen announcement for each challenge-start RPC the client receives, then destroys
 * the RPC entity so each request is handled only once. The announcement text comes from
 * GetChallengeAnnouncement and is passed to the UIManager singleton along with the value 3.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.NetCode;
using UnityEngine.Scripting;

[BurstCompile]
[WorldSystemFilter(WorldSystemFilterFlags.ClientSimulation)]
public partial class TriggerChallengeClientSystem : SystemBase
{
    /// <summary>
    /// Maps a challenge type to its announcement text. Only ParkourCourse produces a message; every
    /// other type returns an empty string.
    /// </summary>
    private string GetChallengeAnnouncement(ChallengeType challengeType)
    {
        switch (challengeType)
        {
            case ChallengeType.KillPuzzle:
                return string.Empty;
                
            case ChallengeType.ParkourCourse:
                return "Parkour course challenge active!";
            default:
                return string.Empty;
        }
    }
    
    
    [BurstCompile, Preserve]
    protected override void OnUpdate()
    {
        EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.TempJob);
        
        foreach (var (challengeRpc, rpcEntity)
            in SystemAPI.Query<RefRO<StartChallengeRequestRPC>>()
                .WithAll<ReceiveRpcCommandRequest>()
                .WithEntityAccess())
        {
            UIManager.Instance.SendAnnouncement(GetChallengeAnnouncement(challengeRpc.ValueRO.ChallengeType), 3);
            
            // Clear Entity
            ecb.DestroyEntity(rpcEntity);
        }
        
        ecb.Playback(EntityManager);
        ecb.Dispose();
    }
}
