// Stand-in for DigitalRuby's LightningBoltScript: a plain holder of the bolt's ends; no bolt is drawn.
using UnityEngine;

namespace DigitalRuby.LightningBolt
{
    public class LightningBoltScript : MonoBehaviour
    {
        public GameObject EndObject;
    }
}
