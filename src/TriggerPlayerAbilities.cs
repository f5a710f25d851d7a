/*
 * Turns the local player's ability input into physics queries and server requests on the client.
 * It runs after HandleClientPlayerInput has filled ClientPlayerInput. For the owned player whose
 * input flags ability use, the ability in PlayerData selects one of two paths. One is a forward
 * raycast that knocks the hit entity back and requests orphaned souls; the other is a projectile
 * spawn request. Both paths record into one command buffer, which OnUpdate plays back after the
 * query, and requests are sent as entities tagged with SendRpcCommandRequest.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.NetCode;
using Unity.Physics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.Scripting;
using Unity.Mathematics;

[BurstCompile]
[UpdateInGroup(typeof(GhostInputSystemGroup))]
[UpdateAfter(typeof(HandleClientPlayerInput))]
[WorldSystemFilter(WorldSystemFilterFlags.ClientSimulation)]
public partial class TriggerPlayerAbilities : SystemBase
{
    [Preserve]
    protected override void OnCreate()
    {
        this.RequireForUpdate<ClientPlayerInput>();    

    }

    [BurstCompile, Preserve]
    protected override void OnUpdate()
    {
        EntityCommandBuffer ecb = new EntityCommandBuffer(Allocator.TempJob);
        
        foreach (var (playerInput, playerTransform, playerVelocity, playerData) in 
            SystemAPI.Query<RefRO<ClientPlayerInput>, RefRO<LocalTransform>, RefRO<PhysicsVelocity>, RefRO<PlayerData>>()
            .WithAll<GhostOwnerIsLocal>())
        {
            if (!playerInput.ValueRO.IsUsingAbility) break;
            
            switch (playerData.ValueRO.MyAbility)
            {
                case PlayerAbility.SixShooter:
                    // Facing is the camera rotation applied to the forward axis (0,0,1), which
                    // yields a unit direction.
                    UseSixShooter(playerTransform.ValueRO.Position, math.mul(playerInput.ValueRO.ClientCameraRotation, new float3(0, 0, 1)), ecb);
                    break;
                case PlayerAbility.PoisonVial:
                    UsePoisonVial(playerTransform.ValueRO.Position, math.mul(playerInput.ValueRO.ClientCameraRotation, new float3(0, 0, 1)), playerVelocity.ValueRO.Linear, ecb);
                    break;
                default:
                    break;
            }
        }
        
        ecb.Playback(EntityManager);
        ecb.Dispose();
    }
    
    // Config Variables
    
    private readonly float _sixShooterRange = 100f;
    private readonly float _sixShooterKnockbackStrength = 25f;
    private readonly float _sixShooterKnockbackDecay = 0.8f;
    private readonly int _sixShooterSoulsOrphaned = 3;
    
    // Ability Logic
    
    public void UseSixShooter(float3 playerPosition, float3 playerFacingDirection, EntityCommandBuffer ecb)
    {
        // The ray starts one facing length ahead of the player and ends at 100 lengths, so it
        // covers 99 units for a unit facing. It belongs to every group but only hits bodies whose
        // BelongsTo includes bit 0.
        RaycastInput input = new RaycastInput
        {
            Start = playerPosition + playerFacingDirection,
            End = playerPosition + playerFacingDirection * _sixShooterRange,
            Filter = new CollisionFilter
            {
                BelongsTo = ~0u,
                CollidesWith = 1,
                GroupIndex = 0
            }
        };
        
        Unity.Physics.RaycastHit hit = new Unity.Physics.RaycastHit();
        bool haveHit = SystemAPI.GetSingleton<PhysicsWorldSingleton>().CastRay(input, out hit);

        Debug.Log(input.Start);
        Debug.Log(input.End);
        
        if (haveHit)
        {
            Entity target = hit.Entity;
            Debug.Log("Hit player " + target);
            
            // Apply Knockback
            float3 modFacing = playerFacingDirection;
            // Vertical lift is clamped to the range 0 to 0.03/25 = 0.0012. Aiming 0.5 upward
            // yields 0.0012 and aiming downward yields 0, and the bound shrinks as strength grows.
            modFacing.y = math.clamp(modFacing.y, 0f, 0.03f / _sixShooterKnockbackStrength); // To make more precise per strength
            
            // Overwrites the target's Knockback at playback, so the hit entity must already have
            // that component.
            ecb.SetComponent<Knockback>(target, new Knockback
            {
                KnockbackDirection = modFacing,
                Decay = _sixShooterKnockbackDecay,
                Strength = _sixShooterKnockbackStrength
            });
            
            // Generate Souls
            Entity souls = ecb.CreateEntity();
            // The RPC carries the ghost id of the target's soul group entity and the target's
            // current position. This requires the target to have PlayerSoulGroup and the group
            // entity to have GhostInstance.
            ecb.AddComponent(souls, new OrphanSoulsRequestRPC
            {
                Amount = _sixShooterSoulsOrphaned,
                GroupID = SystemAPI.GetComponent<GhostInstance>(SystemAPI.GetComponent<PlayerSoulGroup>(target).MySoulGroup).ghostId,
                Position = SystemAPI.GetComponent<LocalTransform>(target).Position
            });
            ecb.AddComponent<SendRpcCommandRequest>(souls);
            
        }
    }

    public void UsePoisonVial(float3 playerPosition, float3 playerFacingDirection, float3 playerVelocity, EntityCommandBuffer ecb)
    {
        Entity poisonVialRequest = ecb.CreateEntity();
        
        // Throw velocity adds the player's own velocity to 14 along the facing. For example,
        // facing (0,0,1) while moving at (2,0,0) gives (2,0,14).
        ecb.AddComponent(poisonVialRequest, new SpawnGhostProjectileCommandRequest
        {
            Ability = PlayerAbility.PoisonVial,
            VelocityLinear = playerFacingDirection * 14 + playerVelocity, // Temp speed
            VelocityAngular = new float3(0,0,0),
            Position = playerPosition,
            Scale = 0.08f
        });
        
        ecb.AddComponent<SendRpcCommandRequest>(poisonVialRequest);
    }
}
