/*
 * Declares an empty MonoBehaviour component with no fields, methods or behavior.
 */
using UnityEngine;

namespace DorteRia
{
public class ExceptionHandler : MonoBehaviour
{}
}
