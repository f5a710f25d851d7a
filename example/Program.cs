// The Unity client's part: builds the world, holds the ability button, runs one frame, prints.
using System.Text.Json;
using System.Text.Json.Serialization;
using Unity.Entities;
using Unity.NetCode;
using Unity.Physics;
using Unity.Transforms;

var world = new EntityManager();
// Local player with linear velocity (2, 0, 0); Enum.Parse throws on an ability name that is not in
// PlayerAbility.
Spawn(new ClientPlayerInput(), new GhostOwnerIsLocal(), new LocalTransform(), new PhysicsVelocity { Linear = new(2, 0, 0) }, new PlayerData { MyAbility = Enum.Parse<PlayerAbility>(args[0]) });
// Target sphere at z = 10 on layer 1; the SixShooter test expects its position and the soul
// group's ghostId 7 in the orphan souls request.
Spawn(new LocalTransform { Position = new(0, 0, 10) }, new PhysicsCollider { Radius = 0.5f, Filter = new() { BelongsTo = 1 } }, new PlayerSoulGroup { MySoulGroup = Spawn(new GhostInstance { ghostId = 7 }) });
Spawn(new PhysicsWorldSingleton());
// Tagged as received, as if it came from the server; the ParkourCourse test expects it to be gone
// before printing.
Spawn(new StartChallengeRequestRPC { ChallengeType = Enum.Parse<ChallengeType>(args[1]) }, new ReceiveRpcCommandRequest());

UnityEngine.Input.MouseButtons[0] = true;
// HandleClientPlayerInput runs first, so the input is filled before TriggerPlayerAbilities updates
// in the same frame.
foreach (var system in new SystemBase[] { new HandleClientPlayerInput(), new TriggerPlayerAbilities(), new TriggerChallengeClientSystem() })
{
    system.EntityManager = world;
    system.Update();
}

// Components hold public fields, which the serializer skips without IncludeFields.
var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
foreach (var component in world.Components.Values.SelectMany(c => c.Values).Where(c => c is Knockback or IRpcCommand))
{
    Console.WriteLine($"{component.GetType().Name} {JsonSerializer.Serialize(component, component.GetType(), options)}");
}

Entity Spawn(params object[] components)
{
    var entity = world.CreateEntity();
    foreach (var component in components)
    {
        world.AddComponentData(entity, component);
    }
    return entity;
}
