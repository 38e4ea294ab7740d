// Stand-in for the FarseerPhysics library, written for the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    public delegate float RayCastCallback(Fixture fixture, Vector2 point, Vector2 normal, float fraction);

    // Moves dynamic bodies by their velocity and pushes dynamic circles out of other shapes.
    // Only circle-polygon pairs are handled; there are no masses, forces or gravity.
    public class World
    {
        private const float Skin = 0.01f;
        private const int Iterations = 4;
        private const float Margin = 0.5f;

        private readonly List<Body> bodies = new List<Body>();
        private List<Contact> contacts = new List<Contact>();

        public World(Vector2 gravity)
        {
        }

        public void ClearForces()
        {
        }

        public void Step(float dt)
        {
            foreach (Body body in bodies)
            {
                if (!body.Enabled || body.BodyType == BodyType.Static)
                {
                    continue;
                }
                // Positions jump by velocity times dt, and nothing sweeps the path between the old
                // and new position. The library runs continuous collision for dynamic bodies
                // against static ones.
                body.Position += body.LinearVelocity * dt;
            }

            List<(Fixture, Fixture)> pairs = FindPairs();
            Dictionary<(Fixture, Fixture), Contact> previous = new Dictionary<(Fixture, Fixture), Contact>();
            foreach (Contact contact in contacts)
            {
                previous[(contact.FixtureA, contact.FixtureB)] = contact;
            }

            // Touching pairs; OnCollision is raised when a pair begins touching.
            Dictionary<(Fixture, Fixture), Contact> current = new Dictionary<(Fixture, Fixture), Contact>();
            List<Contact> touching = new List<Contact>();
            List<(Fixture, Fixture)> near = new List<(Fixture, Fixture)>();
            foreach ((Fixture, Fixture) pair in pairs)
            {
                Fixture a = pair.Item1;
                Fixture b = pair.Item2;
                Vector2 normal;
                Vector2 localNormal;
                float separation;
                if (!IsActive(a.Body) || !IsActive(b.Body) || !Collide(a, b, out normal, out separation, out localNormal))
                {
                    continue;
                }
                if (separation < Margin)
                {
                    near.Add(pair);
                }
                if (separation > Skin)
                {
                    continue;
                }
                Contact contact;
                bool begins = !previous.TryGetValue(pair, out contact);
                if (begins)
                {
                    contact = new Contact(a, b);
                }
                Manifold manifold = new Manifold();
                manifold.LocalNormal = localNormal;
                contact.Manifold = manifold;
                contact.Enabled = true;
                current[pair] = contact;
                touching.Add(contact);
                if (begins)
                {
                    bool enabledA = a.RaiseOnCollision(b, contact);
                    bool enabledB = b.RaiseOnCollision(a, contact);
                    contact.Enabled = enabledA && enabledB;
                }
            }

            // Push-out of the pairs found near, repeated so that a circle in a corner leaves both walls.
            for (int iteration = 0; iteration < Iterations; iteration++)
            {
                foreach ((Fixture, Fixture) pair in near)
                {
                    Fixture a = pair.Item1;
                    Fixture b = pair.Item2;
                    Contact contact;
                    if (a.IsSensor || b.IsSensor || !IsActive(a.Body) || !IsActive(b.Body)
                        || (current.TryGetValue(pair, out contact) && !contact.Enabled))
                    {
                        continue;
                    }
                    Vector2 normal;
                    Vector2 localNormal;
                    float separation;
                    if (Collide(a, b, out normal, out separation, out localNormal) && separation < 0)
                    {
                        Push(a.Body, b.Body, normal, -separation);
                    }
                }
            }

            contacts = touching.FindAll(c => IsActive(c.FixtureA.Body) && IsActive(c.FixtureB.Body));
            RebuildContactLists();
        }

        public void RayCast(RayCastCallback callback, Vector2 point1, Vector2 point2)
        {
            List<RayHit> hits = new List<RayHit>();
            foreach (Body body in bodies)
            {
                if (!body.Enabled)
                {
                    continue;
                }
                foreach (Fixture fixture in body.FixtureList)
                {
                    RayHit hit;
                    if (RayCastFixture(fixture, point1, point2, out hit))
                    {
                        hit.Fixture = fixture;
                        hit.Order = hits.Count;
                        hits.Add(hit);
                    }
                }
            }
            // Hits reach the callback nearest first, with ties in body and fixture order. The
            // library reports them in broad-phase order, with no order guaranteed.
            hits.Sort((x, y) => x.Fraction != y.Fraction ? x.Fraction.CompareTo(y.Fraction) : x.Order.CompareTo(y.Order));

            float maxFraction = 1;
            foreach (RayHit hit in hits)
            {
                if (hit.Fraction > maxFraction)
                {
                    break;
                }
                if (!IsActive(hit.Fixture.Body))
                {
                    continue;
                }
                float result = callback(hit.Fixture, hit.Point, hit.Normal, hit.Fraction);
                if (result == 0)
                {
                    return;
                }
                if (result > 0 && result < 1)
                {
                    maxFraction = result;
                }
            }
        }

        internal void AddBody(Body body)
        {
            bodies.Add(body);
        }

        internal void DropContacts(Body body)
        {
            contacts.RemoveAll(c => c.FixtureA.Body == body || c.FixtureB.Body == body);
            RebuildContactLists();
            body.ContactList = null;
        }

        private bool IsActive(Body body)
        {
            return body.Enabled && body.World == this;
        }

        private void RebuildContactLists()
        {
            foreach (Body body in bodies)
            {
                body.ContactList = null;
            }
            for (int i = contacts.Count - 1; i >= 0; i--)
            {
                Contact contact = contacts[i];
                Body a = contact.FixtureA.Body;
                Body b = contact.FixtureB.Body;
                a.ContactList = new ContactEdge(contact, b, a.ContactList);
                b.ContactList = new ContactEdge(contact, a, b.ContactList);
            }
        }

        // Pairs of a dynamic body and a static one that pass the filters, ordered as (FixtureA, FixtureB).
        private List<(Fixture, Fixture)> FindPairs()
        {
            List<(Fixture, Fixture)> pairs = new List<(Fixture, Fixture)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Body dynamicBody = bodies[i];
                // Only dynamic-against-non-dynamic pairs are formed, so two dynamic bodies never
                // touch or push each other here. The library collides dynamic bodies with each
                // other too.
                if (!dynamicBody.Enabled || dynamicBody.BodyType != BodyType.Dynamic)
                {
                    continue;
                }
                for (int j = 0; j < bodies.Count; j++)
                {
                    Body other = bodies[j];
                    if (!other.Enabled || other.BodyType == BodyType.Dynamic)
                    {
                        continue;
                    }
                    Body first = i < j ? dynamicBody : other;
                    Body second = i < j ? other : dynamicBody;
                    foreach (Fixture fa in first.FixtureList)
                    {
                        foreach (Fixture fb in second.FixtureList)
                        {
                            if (!ShouldCollide(fa, fb))
                            {
                                continue;
                            }
                            if (fb.Shape is CircleShape)
                            {
                                pairs.Add((fa, fb));
                            }
                            else if (fa.Shape is CircleShape)
                            {
                                pairs.Add((fb, fa));
                            }
                        }
                    }
                }
            }
            return pairs;
        }

        private static bool ShouldCollide(Fixture a, Fixture b)
        {
            return (a.CollisionFilter.CollisionCategories & b.CollisionFilter.CollidesWith) != 0
                && (b.CollisionFilter.CollisionCategories & a.CollisionFilter.CollidesWith) != 0;
        }

        // Moves the dynamic bodies apart along normal (A toward B) and removes the approaching velocity.
        private static void Push(Body a, Body b, Vector2 normal, float penetration)
        {
            float inverseA = a.BodyType == BodyType.Dynamic ? 1 : 0;
            float inverseB = b.BodyType == BodyType.Dynamic ? 1 : 0;
            float sum = inverseA + inverseB;
            if (sum == 0)
            {
                return;
            }
            a.Position -= normal * (penetration * inverseA / sum);
            b.Position += normal * (penetration * inverseB / sum);
            // Only the approaching part of the normal velocity is removed, and tangential velocity
            // is kept. The library also applies friction and restitution at contacts.
            float approach = Vector2.Dot(b.LinearVelocity - a.LinearVelocity, normal);
            if (approach < 0)
            {
                float impulse = -approach / sum;
                a.LinearVelocity -= normal * (impulse * inverseA);
                b.LinearVelocity += normal * (impulse * inverseB);
            }
        }

        private static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle);
            float s = (float)Math.Sin(angle);
            return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
        }

        private static Vector2 ToWorld(Body body, Vector2 local)
        {
            return body.Position + Rotate(local, body.Rotation);
        }

        private static Vector2 ToLocal(Body body, Vector2 world)
        {
            return Rotate(world - body.Position, -body.Rotation);
        }

        private static Vector2 EdgeNormal(Vertices v, int i, out float length)
        {
            Vector2 edge = v[(i + 1) % v.Count] - v[i];
            length = edge.Length();
            return length > 1e-9f ? new Vector2(edge.Y, -edge.X) / length : Vector2.Zero;
        }

        // A is the polygon, B a circle. Normal points from A to B in world space;
        // separation is the gap between the surfaces (negative when overlapping).
        private static bool Collide(Fixture a, Fixture b, out Vector2 normal, out float separation, out Vector2 localNormal)
        {
            normal = Vector2.Zero;
            localNormal = Vector2.Zero;
            separation = float.MaxValue;
            CircleShape circle = b.Shape as CircleShape;
            if (circle == null)
            {
                return false;
            }
            Vector2 centre = ToWorld(b.Body, circle.Position);

            PolygonShape polygon = a.Shape as PolygonShape;
            if (polygon == null || polygon.Vertices.Count < 3)
            {
                return false;
            }
            float gap;
            if (!PolygonDistance(polygon.Vertices, ToLocal(a.Body, centre), circle.Radius + Margin, out localNormal, out gap))
            {
                return false;
            }
            separation = gap - circle.Radius;
            normal = Rotate(localNormal, a.Body.Rotation);
            return true;
        }

        // Signed distance from the polygon's boundary to point p (negative inside) and the outward
        // normal of the nearest feature. False when p is clearly farther away than maxDistance.
        private static bool PolygonDistance(Vertices v, Vector2 p, float maxDistance, out Vector2 normal, out float distance)
        {
            normal = Vector2.Zero;
            distance = float.MaxValue;
            float maxSeparation = float.MinValue;
            for (int i = 0; i < v.Count; i++)
            {
                float length;
                Vector2 n = EdgeNormal(v, i, out length);
                if (length <= 1e-9f)
                {
                    continue;
                }
                float s = Vector2.Dot(n, p - v[i]);
                if (s > maxDistance)
                {
                    return false;
                }
                if (s > maxSeparation)
                {
                    maxSeparation = s;
                    normal = n;
                }
            }
            if (maxSeparation <= 0)
            {
                distance = maxSeparation;
                return true;
            }
            float best = float.MaxValue;
            for (int i = 0; i < v.Count; i++)
            {
                float length;
                Vector2 n = EdgeNormal(v, i, out length);
                if (length <= 1e-9f)
                {
                    continue;
                }
                Vector2 edge = v[(i + 1) % v.Count] - v[i];
                float t = Vector2.Dot(p - v[i], edge) / (length * length);
                Vector2 closest = v[i] + edge * MathHelper.Clamp(t, 0, 1);
                float d = Vector2.Distance(p, closest);
                if (d < best)
                {
                    best = d;
                    normal = t > 0 && t < 1 ? n : (p - closest) / d;
                }
            }
            distance = best;
            return true;
        }

        private struct RayHit
        {
            public Fixture Fixture;
            public Vector2 Point;
            public Vector2 Normal;
            public float Fraction;
            public int Order;
        }

        private static bool RayCastFixture(Fixture fixture, Vector2 p1, Vector2 p2, out RayHit hit)
        {
            hit = new RayHit();
            Vector2 direction = p2 - p1;
            Vector2 backwards = direction.LengthSquared() > 0 ? -Vector2.Normalize(direction) : Vector2.Zero;
            Body body = fixture.Body;

            CircleShape circle = fixture.Shape as CircleShape;
            if (circle != null)
            {
                Vector2 s = p1 - ToWorld(body, circle.Position);
                float c = s.LengthSquared() - circle.Radius * circle.Radius;
                // A ray that starts inside a circle is reported here as a hit at fraction 0, with
                // the normal pointing back along the ray. The library's circle ray cast reports no
                // hit for a shape that contains the start point.
                if (c < 0)
                {
                    hit.Point = p1;
                    hit.Normal = backwards;
                    return true;
                }
                float a = direction.LengthSquared();
                float b = Vector2.Dot(s, direction);
                float discriminant = b * b - a * c;
                if (a <= 0 || discriminant < 0)
                {
                    return false;
                }
                float t = (-b - (float)Math.Sqrt(discriminant)) / a;
                if (t < 0 || t > 1)
                {
                    return false;
                }
                hit.Fraction = t;
                hit.Point = p1 + direction * t;
                hit.Normal = Vector2.Normalize(s + direction * t);
                return true;
            }

            PolygonShape polygon = fixture.Shape as PolygonShape;
            if (polygon == null || polygon.Vertices.Count < 3)
            {
                return false;
            }
            Vertices v = polygon.Vertices;
            Vector2 l1 = ToLocal(body, p1);
            Vector2 d = ToLocal(body, p2) - l1;
            float lower = 0;
            float upper = 1;
            Vector2 entryNormal = Vector2.Zero;
            bool entered = false;
            for (int i = 0; i < v.Count; i++)
            {
                float length;
                Vector2 n = EdgeNormal(v, i, out length);
                if (length <= 1e-9f)
                {
                    continue;
                }
                float numerator = Vector2.Dot(n, v[i] - l1);
                float denominator = Vector2.Dot(n, d);
                if (denominator == 0)
                {
                    if (numerator < 0)
                    {
                        return false;
                    }
                }
                else if (denominator < 0 && numerator < lower * denominator)
                {
                    lower = numerator / denominator;
                    entryNormal = n;
                    entered = true;
                }
                else if (denominator > 0 && numerator < upper * denominator)
                {
                    upper = numerator / denominator;
                }
                if (upper < lower)
                {
                    return false;
                }
            }
            if (entered)
            {
                hit.Fraction = lower;
                hit.Point = p1 + direction * lower;
                hit.Normal = Rotate(entryNormal, body.Rotation);
                return true;
            }
            if (upper <= 0 && direction.LengthSquared() > 0)
            {
                // Starts on the boundary and leaves at once.
                return false;
            }
            // As with circles, a start point inside the polygon gives a hit at fraction 0 here,
            // whereas the library reports no hit.
            hit.Point = p1;
            hit.Normal = backwards;
            return true;
        }
    }
}
