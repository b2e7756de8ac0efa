/*
 * An empty Unity component that has no fields or behaviour of its own.
 */
using UnityEngine;
using ObneTra;

public class MobGuideStep : MonoBehaviour
{
}
