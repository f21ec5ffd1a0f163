/*
 * Spawns the course's bats, hazards and coins 30 units ahead of this object's x, with sizes scaled
 * by a progress value. Each Spawn method instantiates prefabs, places them and schedules them for
 * destruction after selfDestructTimer. The float most methods return grows with what was placed,
 * such as two per cloud or three per thorn row. SpawnHazard picks one pattern at random, and coins
 * take three of its nine outcomes.
 */
using UnityEngine;

public class LunettaCourseEnemySpawner : MonoBehaviour {

    public LunettaCourseBatController batPrefab;
    public LunettaCourseShockCloud shockPrefab;
    public LunettaCourseBoltCloud boltPrefab;
    public LunettaCourseBlowerController blowPrefab;
    public LunettaCourseThornController thornPrefab;
    public LunettaCourseCoinController coinPrefab;

    /// <summary>
    /// Seconds after which every spawned object is destroyed, wherever it is.
    /// </summary>
    const float selfDestructTimer = 15;

    /// <summary>
    /// Picks a count between two thirds of maxSize times progress and half again that, rounded up.
    /// For maxSize 12 and progress 0.5 the range is 4 to 6, and progress 0 gives 0.
    /// </summary>
    int FlockSize(int maxSize, float progress) {
        float flockSize = maxSize * 2 / 3f;
        flockSize *= progress;
        return Mathf.CeilToInt(Random.Range(flockSize, flockSize * 3 / 2f));
    }

    float SpawnX() { return transform.position.x + 30; }

    public void SpawnBats(float progress) {
        bool circling = Util.RandomBool();
        // Int Random.Range excludes 9, so the radius is 5 to 8 for circling flocks and 3 to 8
        // otherwise; each half-cycle lasts radius/2 seconds.
        float radius = Random.Range(circling ? 5 : 3, 9);
        float duration = radius / 2;
        int size = FlockSize(12, progress);
        // Int range, so the flock height is a whole number from -5 to 4.
        float height = Random.Range(-5, 5);
        float xpos = SpawnX();
        LeanTweenType ease;
        switch(Random.Range(0, 3)) {
            case 0: ease = LeanTweenType.easeInOutSine; break;
            case 1: ease = LeanTweenType.easeInOutBack; break;
            default: ease = LeanTweenType.linear; break;
        }

        for(int i = 0; i < size; i++) {
            LunettaCourseBatController bat = Instantiate(batPrefab);
            // Circling bats share one spot and differ only by phase, while the others line up 4
            // units apart.
            Util.SetLocalPosX(bat.transform, circling ? xpos : xpos + i * 4);
            Util.SetLocalPosY(bat.transform, height);
            bat.circling = circling;
            bat.radius = radius; 
            bat.duration = duration;
            bat.ease = ease;
            // The float cast avoids integer division, which would make every offset 0.
            bat.offset = i / (float) size;
            Destroy(bat.gameObject, selfDestructTimer);
        }
    }

    public float SpawnHazard(float progress) {
        switch(Random.Range(0, 9)) {
            case 0: return SpawnFishBoneThorns(progress);
            case 1: return SpawnGateThorns(progress);
            case 2: return SpawnLinearThorns(progress);
            case 3: return SpawnShockClouds(progress);
            case 4: return SpawnBoltClouds(progress);
            case 5: return SpawnBlowers(progress);
            default: return SpawnCoins();
        }
    }

    public float SpawnShockClouds(float progress) {
        int flockSize = FlockSize(4, progress);
        for(int i = 0; i < flockSize; i++) {
            LunettaCourseShockCloud cloud = Instantiate(shockPrefab);
            Util.SetLocalPosX(cloud.transform, SpawnX() + i * 7);
            // Int Range(-1, 3) gives -1 to 2, so clouds sit at y -3, 0, 3 or 6.
            Util.SetLocalPosY(cloud.transform, Random.Range(-1, 3) * 3);
            Destroy(cloud.gameObject, selfDestructTimer);
        }
        return flockSize * 2;
    }

    public float SpawnBoltClouds(float progress) {
        int flockSize = FlockSize(3, progress);
        float y = Util.RandomBool(4) ? 0 : 9;
        for(int i = 0; i < flockSize; i++) {
            LunettaCourseBoltCloud cloud = Instantiate(boltPrefab);
            float x = SpawnX() + i * 7;
            Util.SetLocalPosX(cloud.transform, x);
            Util.SetLocalPosY(cloud.transform, y);
            // Charge times step by half a second per cloud: 0.5, 1.0, 1.5.
            cloud.initialChargeTime = 0.5f + i * 0.5f;
            Destroy(cloud.gameObject, selfDestructTimer);
            // A possible coin goes 5 to 8 units below its cloud.
            SpawnCoinMaybe(4, x, y - Random.Range(5, 9));
        }
        return flockSize * 2;
    }

    public float SpawnBlowers(float progress) {
        int flockSize = FlockSize(3, progress);
        for(int i = 0; i < flockSize; i++) {
            LunettaCourseBlowerController blower = Instantiate(blowPrefab);
            float x = SpawnX() + i * 7;
            Util.SetLocalPosX(blower.transform, x);
            blower.upsideDown = Util.RandomBool();
            Destroy(blower.gameObject, selfDestructTimer);
            SpawnCoinMaybe(4, x, 0);
        }
        return flockSize * 2;
    }

    public float SpawnCoins() {
        float x = SpawnX();
        // gap is 4 or 6, so coins are tried at y 6, 2, -2, -6 or at 6, 0, -6. Each coin is shifted
        // in x by -4, -2, 0, 2 or 4.
        int gap = Random.Range(2, 4) * 2;
        for(int i = 6; i >= -6; i -= gap) {
            SpawnCoinMaybe(4, x + Random.Range(-2, 3) * 2, i);
        }
        return 4;
    }

    void SpawnCoinMaybe(int chance, float x, float y) {
        if(Util.RandomBool(chance)) {
            LunettaCourseCoinController coin = Instantiate(coinPrefab);
            Util.SetLocalPosX(coin.transform, x);
            Util.SetLocalPosY(coin.transform, y);
            Destroy(coin.gameObject, selfDestructTimer);
        }
    }

    public float SpawnFishBoneThorns(float progress) {
        int flockSize = FlockSize(4, progress);
        // The row is angled with a chance of progress; a flat row also loses one from its length.
        float angle = 0;
        if(Random.value < progress) {
            angle = 45;
        } else {
            flockSize--;
        }
        // count is the number of rows, drawn separately from their length flockSize.
        int count = FlockSize(3, progress);
        float firstSide = Util.RandomSign();
        for(int i = 0; i < count; i++) {
            LunettaCourseThornController thorns = Instantiate(thornPrefab);
            // mod alternates 1 and -1, so successive rows flip the sign of firstSide. That sign
            // mirrors both the height (y*7) and the tilt (y*angle).
            float mod = 1 - 2 * (i % 2);
            float x = SpawnX() + i * 15;
            float y = firstSide * mod;
            Util.SetLocalPosX(thorns.transform, x);
            Util.SetLocalPosY(thorns.transform, y * 7);
            thorns.length = flockSize;
            thorns.transform.localEulerAngles = new Vector3(0, 0, y * angle);
            Destroy(thorns.gameObject, selfDestructTimer);
            // A possible coin goes 6 units before each row, on the row's side at y*6.
            SpawnCoinMaybe(8, x - 6, y * 6);
        }
        return count * 3;
    }

    public float SpawnGateThorns(float progress) {
        // The int offset of -3 to 2 shifts both halves together. Height shrinks by progress, so
        // the gap between the two thorn pieces is 18 minus 2*progress.
        float offset = Random.Range(-3, 3);
        float height = 9 - progress;
        float spawnX = SpawnX();
        LunettaCourseThornController thornsT = Instantiate(thornPrefab);
        Util.SetLocalPosX(thornsT.transform, spawnX);
        Util.SetLocalPosY(thornsT.transform, height + offset);
        Destroy(thornsT.gameObject, selfDestructTimer);
        LunettaCourseThornController thornsB = Instantiate(thornPrefab);
        Util.SetLocalPosX(thornsB.transform, spawnX);
        Util.SetLocalPosY(thornsB.transform, -height + offset);
        Destroy(thornsB.gameObject, selfDestructTimer);
        return 4;
    }

    public float SpawnLinearThorns(float progress) {
        int flockSize = FlockSize(4, progress) - 1;
        // The steeper 110° tilt comes with a chance of progress, otherwise 90°, and the tilt is
        // then mirrored by Util.RandomSign.
        float angle = Random.value < progress ? 110 : 90;
        angle *= Util.RandomSign();
        // topBottom 1 places one row at y 0; topBottom 2 places two rows, at y 6 and -6.
        int topBottom = Random.Range(1, 3);
        for(int i = topBottom - 1; i > -topBottom; i -= 2) {
            LunettaCourseThornController thorns = Instantiate(thornPrefab);
            Util.SetLocalPosX(thorns.transform, SpawnX());
            Util.SetLocalPosY(thorns.transform, i * 6);
            thorns.length = flockSize;
            thorns.transform.localEulerAngles = new Vector3(0, 0, angle);
            Destroy(thorns.gameObject, selfDestructTimer);
        }
        return 3 + flockSize;
    }
}
