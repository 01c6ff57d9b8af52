using UnityEngine;

// Base of the decoration entities that carry particle systems (campfire); the derived controllers drive them
public class EntityWithParticlesController : MonoBehaviour
{
}
