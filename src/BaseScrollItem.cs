/*
 * An empty MonoBehaviour component that declares no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BaseScrollItem : MonoBehaviour
{
}
