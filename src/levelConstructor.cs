/*
 * Sets up a level's look for the season stored in PlayerPrefs. Start swaps material textures, sets
 * light intensity, tints one material, and spawns four effect objects. Update then runs recurring
 * lightning flashes with thunder while the season is 3. SetTerrainTexture builds three terrain
 * layers from the same season index.
 */
using UnityEngine;

public class levelConstructor : MonoBehaviour {

    /// <summary>
    /// Element i takes texture[i] or textureWinter[i], so both arrays need at least this length;
    /// index 3 also gets the season tint.
    /// </summary>
    public Material[] worldMaterials;
    public Texture[] texture;
    public Texture[] textureWinter;
    public Material[] groundMaterials;
    public Texture2D[] mainGroundTexture;
    public Texture2D[] groundSeasonTextures;
    public Texture2D[] groundSeasonTexturesAdd;
    public int season;
    public Light mainLight;
    public GameObject[] seasonEffect = new GameObject[4];

    public audioController _sound;
    /// <summary>
    /// Seconds until the next flash; starting below zero makes the first qualifying Update flash at
    /// once.
    /// </summary>
    float ligtningDelay = -1f;

    void Start()
    {
        // Seasons are expected to be 1 to 4, because several arrays are indexed with season - 1;
        // GetInt returns 0 when the key is missing.
        season = PlayerPrefs.GetInt("season");

        for (int i = 0; i < worldMaterials.Length; i++)
        {
            if (PlayerPrefs.GetInt("season") == 4)
                worldMaterials[i].mainTexture = textureWinter[i];
            else
                worldMaterials[i].mainTexture = texture[i];
        }
        // When NiteMode is 1 the light intensity is left as it was set in the scene.
        if (PlayerPrefs.GetInt("NiteMode") != 1)
        {
            switch (season)
            {
                case 1: mainLight.intensity = 2.5f; break;
                case 2: mainLight.intensity = 1.75f; break;
                default: mainLight.intensity = 1; break;
            }
        }

        // For example, season 3 reads groundSeasonTexturesAdd[2].
        groundMaterials[0].SetTexture("_MainTex", groundSeasonTexturesAdd[season - 1]);

        int dist = 20;
        // x and y each take 1 and 2, giving four copies at (20,20), (20,40), (40,20) and (40,40)
        // on the XZ plane.
        for(int x = 1; x < 3; x ++)
        for(int y = 1; y < 3; y++)
        {
            // Season 1 effects sit on the ground unrotated; other seasons place them 5 units up,
            // turned 90 degrees about X.
            if(PlayerPrefs.GetInt("season") == 1)
            Instantiate(seasonEffect[0], new Vector3(dist * x, 0,dist * y), Quaternion.identity);
            else
            Instantiate(seasonEffect[PlayerPrefs.GetInt("season") -1], new Vector3(dist * x, 5,dist * y), Quaternion.Euler(90,0,0));
        }
        // Any season outside 1 to 4 leaves the tint unchanged.
        switch (season)
        {
            case 1:
                worldMaterials[3].SetColor("_TintColor", Color.green);
                break;
            case 2:
                worldMaterials[3].SetColor("_TintColor", Color.yellow);
                break;
            case 3:
                worldMaterials[3].SetColor("_TintColor", new Color(1, 0.5f, 0, 1));
                break;
            case 4:
                worldMaterials[3].SetColor("_TintColor", Color.white);
                break;
        }
    }

    void Update()
    {
        // Once the light is at or below 0.5, no flashes occur.
        if (mainLight.intensity > 0.5f && season == 3)
        {
            if (ligtningDelay < 0)
            {
                // The integer overload excludes the maximum, so the delay is 15 to 29 seconds.
                ligtningDelay = Random.Range(15, 30);
                mainLight.intensity = 3;

                _sound.PlaySound("thunderHit", _sound.transform.position);
            }
            else
            {
                ligtningDelay -= Time.deltaTime;

                // Eases back toward 1 by a fraction of deltaTime * 5 per frame after the flash to
                // 3.
                mainLight.intensity = Mathf.Lerp(mainLight.intensity, 1, Time.deltaTime * 5);
            }
        }
    }
    /// <summary>
    /// Each of the three layers tiles every 8 units with no offset and takes its texture from a
    /// different array at season - 1.
    /// </summary>
    void SetTerrainTexture()
    {
        SplatPrototype[] newSplatPrototypes;
        Terrain _terrain;

        _terrain = GetComponent<Terrain>();
        newSplatPrototypes = new SplatPrototype[3];
        int tileSize = 8;

        //Texture 0
        newSplatPrototypes[0] = new SplatPrototype();
        newSplatPrototypes[0].texture = mainGroundTexture[season - 1];
        newSplatPrototypes[0].tileOffset = Vector2.zero;
        newSplatPrototypes[0].tileSize = Vector2.one * tileSize;
        // Apply(true) recalculates mipmaps and uploads the texture to the GPU.
        newSplatPrototypes[0].texture.Apply(true);

        //Texture 1
        newSplatPrototypes[1] = new SplatPrototype();
        newSplatPrototypes[1].texture = groundSeasonTextures[season -1];
        newSplatPrototypes[1].tileOffset = Vector2.zero;
        newSplatPrototypes[1].tileSize = Vector2.one * tileSize;
        newSplatPrototypes[1].texture.Apply(true);

        //Texture 2
        newSplatPrototypes[2] = new SplatPrototype();
        newSplatPrototypes[2].texture = groundSeasonTexturesAdd[season -1];
        newSplatPrototypes[2].tileOffset = Vector2.zero;
        newSplatPrototypes[2].tileSize = Vector2.one * tileSize;
        newSplatPrototypes[2].texture.Apply(true);

        // Assigning the new array replaces every existing splat layer on the terrain.
        _terrain.terrainData.splatPrototypes = newSplatPrototypes;
    }
}
