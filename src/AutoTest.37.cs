using UnityEngine;

namespace ChromeCompany;

internal partial class AutoTest : MonoBehaviour
{
}
