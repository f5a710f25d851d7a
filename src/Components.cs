/*
 * Declares the enums and the component and RPC structs that the systems and the example share.
 * They cover the local player's input, the chosen ability, a link from a player to its soul group
 * entity and a knockback state. The three IRpcCommand structs are requests. Here they stay in the
 * world as entities, which is where Program finds and prints them.
 */
using Unity.Entities;
using Unity.Mathematics;
using Unity.NetCode;

public enum ChallengeType
{
    KillPuzzle,
    ParkourCourse
}

public enum PlayerAbility
{
    SixShooter,
    PoisonVial
}

public struct ClientPlayerInput : IInputComponentData
{
    public bool IsUsingAbility;
    public quaternion ClientCameraRotation;
}

public struct PlayerData : IComponentData
{
    public PlayerAbility MyAbility;
}

public struct PlayerSoulGroup : IComponentData
{
    public Entity MySoulGroup;
}

public struct Knockback : IComponentData
{
    public float3 KnockbackDirection;
    public float Decay;
    public float Strength;
}

public struct OrphanSoulsRequestRPC : IRpcCommand
{
    public int Amount;
    public int GroupID;
    public float3 Position;
}

public struct SpawnGhostProjectileCommandRequest : IRpcCommand
{
    public PlayerAbility Ability;
    public float3 VelocityLinear;
    public float3 VelocityAngular;
    public float3 Position;
    public float Scale;
}

public struct StartChallengeRequestRPC : IRpcCommand
{
    public ChallengeType ChallengeType;
}
