/*
 * Component holding two shader arrays, both null until assigned.
 */
using UnityEngine;

public class UabDependencies : MonoBehaviour
{
    public Shader[] Shaders = null;
    public Shader[] FxShaders = null;
}
