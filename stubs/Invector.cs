// Stand-in for the Invector melee template: only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Invector
{
    public class vGameController : MonoBehaviour
    {
        public static vGameController instance;
        public Invector.CharacterController.vThirdPersonController currentController;
        public UnityEvent OnReloadGame = new UnityEvent();

        private void Awake()
        {
            instance = this;
        }
    }

    public class vDamage
    {
        public float damageValue;

        public vDamage(float value)
        {
            damageValue = value;
        }
    }

    // How the melee stand-in reaches whatever takes a hit.
    public interface vIDamageReceiver
    {
        void TakeDamage(vDamage damage);
    }

    public enum InputDevice
    {
        MouseKeyboard,
        Joystick,
        Mobile
    }

    public class vInput : MonoBehaviour
    {
        public static vInput instance;
        public InputDevice inputDevice;

        private void Awake()
        {
            instance = this;
        }
    }

    public class vWaypoint : MonoBehaviour
    {
        public Vector3 position => transform.position;
    }

    public class vWaypointArea : MonoBehaviour
    {
        public List<vWaypoint> waypoints = new List<vWaypoint>();
    }

    public static class vExtensions
    {
        public static List<T> vToList<T>(this T[] array)
        {
            return new List<T>(array);
        }
    }
}

namespace Invector.CharacterController
{
    public class vCharacter : MonoBehaviour, vIDamageReceiver
    {
        public float maxHealth = 100;
        public float currentHealth;
        public bool isDead;
        public UnityEvent<GameObject> onDead = new UnityEvent<GameObject>();

        protected virtual void Awake()
        {
            currentHealth = maxHealth;
        }

        public virtual void TakeDamage(vDamage damage)
        {
            if (isDead)
                return;
            currentHealth = Mathf.Max(0f, currentHealth - damage.damageValue);
            if (currentHealth <= 0f)
            {
                isDead = true;
                onDead.Invoke(gameObject);
            }
        }
    }

    // The player.
    public class vThirdPersonController : vCharacter
    {
        public UnityEvent<vDamage> onReceiveDamage = new UnityEvent<vDamage>();
        public float maxStamina = 100;
        public float currentStamina;

        protected override void Awake()
        {
            base.Awake();
            currentStamina = maxStamina;
        }

        public override void TakeDamage(vDamage damage)
        {
            onReceiveDamage.Invoke(damage);
            base.TakeDamage(damage);
        }
    }

    public class v_AIController : vCharacter
    {
        public vWaypointArea pathArea;
        public bool randomWaypoints;
    }
}

public class vMeleeWeapon : MonoBehaviour
{
}
