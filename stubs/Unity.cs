// Stand-in for Unity and its packages: only what the project calls. Nothing is sent: RPCs stay as entities.
#pragma warning disable CS8981, CS9113
using System.Numerics;
using System.Runtime.CompilerServices;
using Unity.Entities;
using Unity.Mathematics;

namespace Unity.Burst { public class BurstCompileAttribute : Attribute; }
namespace Unity.Collections { public enum Allocator { TempJob } }
namespace UnityEngine.Scripting { public class PreserveAttribute : Attribute; }
namespace Unity.Transforms { public struct LocalTransform : IComponentData { public float3 Position; } }

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Input
    {
        /// <summary>
        /// Buttons are set by code here, whereas Unity's GetMouseButton reads the real mouse.
        /// </summary>
        public static bool[] MouseButtons = new bool[3];
        public static bool GetMouseButton(int button) => MouseButtons[button];
    }

    public class Transform
    {
        public quaternion rotation = new() { w = 1 };
    }

    public class Camera
    {
        /// <summary>
        /// Always a fresh camera at identity rotation, whereas Unity's Camera.main returns the
        /// camera tagged MainCamera, or null.
        /// </summary>
        public static Camera main = new();
        public Transform transform = new();
    }
}

namespace Unity.Mathematics
{
    public struct float3(float x, float y, float z)
    {
        public float x = x, y = y, z = z;
        public static float3 operator +(float3 a, float3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static float3 operator -(float3 a, float3 b) => a + b * -1;
        public static float3 operator *(float3 a, float b) => new(a.x * b, a.y * b, a.z * b);
        public override string ToString() => $"float3({x}f, {y}f, {z}f)";
    }

    public struct quaternion
    {
        public float x, y, z, w;
    }

    public static class math
    {
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float clamp(float v, float min, float max) => Math.Clamp(v, min, max);
        public static float3 mul(quaternion q, float3 v)
        {
            var r = Vector3.Transform(new(v.x, v.y, v.z), new Quaternion(q.x, q.y, q.z, q.w));
            return new(r.X, r.Y, r.Z);
        }
    }
}

namespace Unity.NetCode
{
    public interface IRpcCommand : IComponentData;
    public interface IInputComponentData : IComponentData;
    public struct SendRpcCommandRequest : IComponentData;
    public struct ReceiveRpcCommandRequest : IComponentData;
    public struct GhostOwnerIsLocal : IComponentData;
    public struct GhostInstance : IComponentData { public int ghostId; }
    public class GhostInputSystemGroup;
}

namespace Unity.Physics
{
    public struct CollisionFilter { public uint BelongsTo, CollidesWith; public int GroupIndex; }
    public struct RaycastInput { public float3 Start, End; public CollisionFilter Filter; }
    public struct RaycastHit { public Entity Entity; }
    public struct PhysicsVelocity : IComponentData { public float3 Linear; }

    // A sphere of Radius around the entity's LocalTransform.
    public struct PhysicsCollider : IComponentData { public float Radius; public CollisionFilter Filter; }

    public struct PhysicsWorldSingleton : IComponentData
    {
        /// <summary>
        /// Tests spheres only. It checks just the collider's BelongsTo against the ray's
        /// CollidesWith, where Unity checks both directions and GroupIndex. It picks the sphere
        /// whose centre projects nearest the start and fills only Entity in the hit, where Unity
        /// also gives position, normal and fraction.
        /// </summary>
        public bool CastRay(RaycastInput input, out RaycastHit hit)
        {
            hit = default;
            float nearest = 2; // t runs from 0 to 1 along the ray, so 2 is no hit
            var ray = input.End - input.Start;
            foreach (var e in SystemAPI.Current.GetEntitiesWith<PhysicsCollider>())
            {
                var collider = SystemAPI.GetComponent<PhysicsCollider>(e);
                var toCentre = SystemAPI.GetComponent<Unity.Transforms.LocalTransform>(e).Position - input.Start;
                float t = math.clamp(math.dot(toCentre, ray) / math.dot(ray, ray), 0, 1);
                var miss = toCentre - ray * t;
                if ((collider.Filter.BelongsTo & input.Filter.CollidesWith) != 0 && math.dot(miss, miss) <= collider.Radius * collider.Radius && t < nearest)
                {
                    nearest = t;
                    hit.Entity = e;
                }
            }
            return nearest <= 1;
        }
    }
}

namespace Unity.Entities
{
    public interface IComponentData;
    public enum WorldSystemFilterFlags { ClientSimulation }
    public class WorldSystemFilterAttribute(WorldSystemFilterFlags flags) : Attribute;
    public class UpdateInGroupAttribute(Type group) : Attribute;
    public class UpdateAfterAttribute(Type system) : Attribute;

    public struct Entity
    {
        static int _count;
        public int Index;
        public static Entity New() => new() { Index = ++_count };
        public override string ToString() => $"Entity({Index})";
    }

    public class EntityManager
    {
        public Dictionary<Entity, Dictionary<Type, object>> Components = new();
        // An entity is in the world from its first component on.
        public Entity CreateEntity() => Entity.New();
        public void DestroyEntity(Entity e) => Components.Remove(e);
        public void AddComponentData<T>(Entity e, T value)
        {
            Components.TryAdd(e, new());
            Components[e][value.GetType()] = value;
        }
        public T GetComponentData<T>(Entity e) => (T)Components[e][typeof(T)];
        public IEnumerable<Entity> GetEntitiesWith<T>() => Components.Keys.Where(e => Components[e].ContainsKey(typeof(T)));
    }

    public class EntityCommandBuffer(Unity.Collections.Allocator allocator)
    {
        List<Action<EntityManager>> _commands = new();
        /// <summary>
        /// The entity is usable at once and joins the world when its first component plays back,
        /// whereas Unity returns a placeholder that playback remaps.
        /// </summary>
        public Entity CreateEntity() => Entity.New();
        public void AddComponent<T>(Entity e, T value) => _commands.Add(em => em.AddComponentData(e, value));
        public void AddComponent<T>(Entity e) where T : struct => AddComponent(e, new T());
        /// <summary>
        /// Adds the component if it is missing, whereas Unity's SetComponent fails on playback when
        /// the entity lacks it.
        /// </summary>
        public void SetComponent<T>(Entity e, T value) => AddComponent(e, value);
        public void DestroyEntity(Entity e) => _commands.Add(em => em.DestroyEntity(e));
        public void Playback(EntityManager em) => _commands.ForEach(c => c(em));
        public void Dispose() => _commands.Clear();
    }

    public struct RefRO<T>(object box)
    {
        public T ValueRO => (T)box;
    }

    public struct RefRW<T>(object box) where T : struct
    {
        public ref T ValueRW => ref Unsafe.Unbox<T>(box);
    }

    public abstract class SystemBase
    {
        List<Type> _required;
        public EntityManager EntityManager { get; set; }
        protected virtual void OnCreate() { }
        protected abstract void OnUpdate();
        public void RequireForUpdate<T>() => _required.Add(typeof(T));
        public void Update()
        {
            if (_required == null)
            {
                _required = new();
                OnCreate();
            }
            SystemAPI.Current = EntityManager;
            if (_required.All(t => EntityManager.Components.Values.Any(c => c.ContainsKey(t)))) OnUpdate();
        }
    }

    // T is a RefRO or RefRW, or a tuple of them and the Entity.
    public class Query<T>
    {
        List<Type> _all = new();
        public Query<T> WithAll<U>() => new() { _all = [.. _all, typeof(U)] };
        public Query<(T, Entity)> WithEntityAccess() => new() { _all = _all };
        public IEnumerator<T> GetEnumerator()
        {
            var parts = typeof(ITuple).IsAssignableFrom(typeof(T)) ? typeof(T).GetGenericArguments() : [typeof(T)];
            foreach (var (e, c) in SystemAPI.Current.Components)
            {
                if (!parts.SelectMany(p => p.GetGenericArguments()).Concat(_all).All(c.ContainsKey)) continue;
                var items = parts.Select(p => p == typeof(Entity) ? e : Activator.CreateInstance(p, c[p.GetGenericArguments()[0]])).ToArray();
                yield return (T)(parts.Length == 1 ? items[0] : Activator.CreateInstance(typeof(T), items));
            }
        }
    }

    public static class SystemAPI
    {
        // The world of the system that is updating.
        public static EntityManager Current;
        public static Query<T> Query<T>() => new();
        public static Query<(T1, T2, T3, T4)> Query<T1, T2, T3, T4>() => new();
        public static T GetSingleton<T>() => GetComponent<T>(Current.GetEntitiesWith<T>().Single());
        public static T GetComponent<T>(Entity e) => Current.GetComponentData<T>(e);
    }
}
