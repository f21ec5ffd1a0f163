/*
 * Fills one island slot. Setup instantiates a construction site when there is no studio, or
 * otherwise the prefab found under the studio type's name. It gives the new object the slot's
 * sorting layer and parents it to the slot. A studio marked as work in progress runs
 * ConstructBuilding: the building is hidden, a work-in-progress effect plays for 5 s, the flag is
 * cleared both in memory and in the persisted slot settings, and the building pops in.
 * DemolishStudio clears the persisted slot first, then shrinks and shakes the studio before
 * replacing it with a construction site.
 */
using System.Collections.Generic;
using FullSerializer;
using MovementEffects;
using UnityEngine;

public class BuildingSlotController : MonoBehaviour {
    public int slotId;
    public CustomStudioDescriptor customBuilding;
    public GameObject constructionSitePrefab;
    public GameObject workInProgressPrefab;

    public void Setup (CustomStudioDescriptor studio) {
        customBuilding = studio;

        GameObject building;
        if (studio == null) {
            building = Instantiate(constructionSitePrefab);
        } else {
            AssetsIndexController assetsIndex = Util.FindAssetsIndex();
            GameObject prefab = assetsIndex.GetPrefab(studio.type.Name());
            // For an unknown type the slot stays empty, but customBuilding keeps the descriptor.
            if (prefab == null) {
                return;
            }

            building = Instantiate(prefab);

            if (studio.workInProgress) {
                Util.RunCoroutine(ConstructBuilding(building), gameObject);
            }

            BuildingController control = building.GetComponentInChildren<BuildingController>(true);
            // Slots 0 and 1 raise their label, which matches the Ground layer that SetupDepth
            // gives them.
            control.labelAbove = slotId < 2;
            control.Setup();
        }

        SetupDepth(building);
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // slot.
        building.transform.SetParent(transform, false);
    }

    void SetupDepth (GameObject go) {
        // Slots 0 and 1 are drawn on the Ground layer, and every later slot on Closer.
        SortingLayers layer = slotId < 2 ? SortingLayers.Ground : SortingLayers.Closer;
        foreach (SpriteRenderer renderer in go.GetComponentsInChildren<SpriteRenderer>()) {
            renderer.sortingLayerName = layer.ToString();
        }
    }

    IEnumerator<float> ConstructBuilding(GameObject building) {
        building.SetActive(false);

        GameObject wip = Instantiate(workInProgressPrefab);
        wip.transform.SetParent(transform, false);
        SetupDepth(wip);
        
        LeanTween.scale(wip, Vector3.one, 1).setFrom(Vector3.zero).setEaseOutSine();
        
        yield return Timing.WaitForSeconds(5);

        customBuilding.workInProgress = false;
        while (customBuilding.workInProgress) {
            yield return 0;
        }
        // The cleared flag is saved to the slot settings so that a rebuilt island shows the
        // finished building.
        var settings = GameController.instance.persistence.buildingSlotSettings;
        var slot = settings.GetBuildingSlotOrCreate(slotId);
        slot.workInProgress = false;
        settings.Save();

        wip.GetComponentInChildren<ParticleSystem>().Stop();
        // The effect fades out over the same second in which the building grows with a back ease.
        // The effect is then destroyed after the 1 s wait.
        LeanTween.alpha(wip, 0, 1f).setEase(LeanTweenType.easeOutSine);
        
        building.SetActive(true);
        building.transform.localScale = Vector3.zero;
        LeanTween.scale(building, Vector3.one, 1f).setEaseOutBack();        

        yield return Timing.WaitForSeconds(1);

        Destroy(wip);
    }

    public void DemolishStudio () {
        // The first child is taken to be the current studio instance.
        Transform child = transform.GetChild(0);
        if (child != null) {
            MovementEffects.Timing.KillCoroutines(gameObject.GetInstanceID().ToString());
            Util.RunCoroutine(DemolishStudioCr(child.gameObject), gameObject);
        }
    }

    IEnumerator<float> DemolishStudioCr (GameObject studio) {
        var settings = GameController.instance.persistence.buildingSlotSettings;
        var slot = settings.GetBuildingSlotOrCreate(slotId);
        // The slot's fields are reset and saved before any animation runs.
        slot.buildingType = 0;
        slot.name = string.Empty;
        slot.logo = string.Empty;
        slot.demo = false;
        slot.customerId = -1;
        slot.workInProgress = false;
        settings.Save();

        GameObject wip = Instantiate(workInProgressPrefab);
        wip.transform.SetParent(transform, false);
        SetupDepth(wip);
        
        LeanTween.scale(wip, Vector3.one, 1).setFrom(Vector3.zero).setEaseOutSine();
        // Timeline: the effect grows over 1 s while the studio shrinks to half size over 5 s.
        // After 0.5 s the studio starts shaking for 18 × 0.25 s = 4.5 s, which matches the 4.5 s
        // wait, so the shrink and the shake end together.
        LeanTween.scale(studio, Vector3.one / 2, 5).setEaseInSine();
        
        yield return Timing.WaitForSeconds(0.5f);    
        LeanTween.moveLocalX(studio, 0.1f, 0.25f).setEaseShake().setRepeat(18);
        yield return Timing.WaitForSeconds(4.5f);

        wip.GetComponentInChildren<ParticleSystem>().Stop();
        LeanTween.alpha(wip, 0, 1f).setEase(LeanTweenType.easeOutSine);

        // The studio is destroyed while the effect is still fading, and a construction site takes
        // its place in the same frame.
        Destroy(studio);
        GameObject site = Instantiate(constructionSitePrefab);
        SetupDepth(site);
        site.transform.SetParent(transform, false);

        yield return Timing.WaitForSeconds(1);
        Destroy(wip);
    }
}
