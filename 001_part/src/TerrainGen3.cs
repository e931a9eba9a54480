/*
 * Builds a voxel terrain out of cubes. Start launches one coroutine per block on a terrainBlocks
 * by terrainBlocks grid. Each Block fills a density grid from a falling height gradient plus
 * layered noise, then spawns the cube prefab at solid cells that touch the grid edge or an empty
 * neighbour. The noise is a chain: Perlin sums octaves of InterpolatedNoise, which blends SNoise
 * at the eight corners of a unit cell with Curve, and SNoise blends Noise at a point and its six
 * neighbours. Noise reseeds Unity's shared Random on every call, so its results depend only on
 * seeded and the coordinates.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class TerrainGen3 : MonoBehaviour
{
    /// <summary>
    /// Blocks per side; Start creates terrainBlocks squared blocks, which is 16 with the default of
    /// 4.
    /// </summary>
    public int terrainBlocks = 4;
    public GameObject cube;
    /// <summary>
    /// Divisor from cell coordinates to noise coordinates; with 8, the integer noise lattice falls
    /// every 8 cells.
    /// </summary>
    public int detailSize = 8;
    /// <summary>
    /// Amplitude ratio between octaves: octave i is weighted by persistence to the power i.
    /// </summary>
    public float persistence = 0.5f;
    public int octaves = 2;
    /// <summary>
    /// Cells per block along both horizontal axes; terrainHeight is the vertical cell count.
    /// </summary>
    public int terrainSize = 16;
    public int terrainHeight = 32;
    /// <summary>
    /// Base seed that Noise restores before each sample, so equal values give equal terrain.
    /// </summary>
    public int seeded;
    /// <summary>
    /// Real time at Start, truncated to whole seconds, which Block subtracts when printing elapsed
    /// time.
    /// </summary>
    private int t;
    /// <summary>
    /// Blends a to b as a*(1-s)+b*s with s = t*t*(3-2t), so the curve is flat at both ends; t=0
    /// gives a, t=1 gives b, and t=0.25 gives s=0.15625. The operands are boxed and combined at run
    /// time.
    /// </summary>
    [Boo.Lang.DuckTyped()]
    public virtual object Curve(object a, object b, object t)
    {
        return RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", a, RuntimeServices.InvokeBinaryOperator("op_Subtraction", 1, RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", t, t), RuntimeServices.InvokeBinaryOperator("op_Subtraction", 3f, RuntimeServices.InvokeBinaryOperator("op_Multiply", 2f, t))))), RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Multiply", b, t), t), RuntimeServices.InvokeBinaryOperator("op_Subtraction", 3f, RuntimeServices.InvokeBinaryOperator("op_Multiply", 2f, t))));
    }

    public virtual float Noise(object x, object y, object z)
    {
        // Restoring the base seed first makes each call independent of earlier Random use, and the
        // three reseeds then fold x, y and z into the seed. Unity's shared Random state is left
        // changed for any later caller.
        Random.seed = seeded;
        Random.seed = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Multiply", 57 * Random.value, x));
        Random.seed = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Multiply", 29 * Random.value, y));
        Random.seed = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Multiply", Random.value, RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Multiply", RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.InvokeBinaryOperator("op_Addition", x, y), z), RuntimeServices.InvokeBinaryOperator("op_Addition", x, z)), z)));
        // Maps Random.value from 0..1 onto -1..1.
        return (2 * (Random.value - 0.5f));
    }

    public virtual float SNoise(object x, object y, object z)
    {
        // Each of the six axis neighbours gets weight 1/12 and the centre gets 1/2, so the weights
        // sum to one and the result stays within -1..1 while neighbouring samples are evened out.
        var vertices = this.Noise(RuntimeServices.InvokeBinaryOperator("op_Subtraction", x, 1), y, z) + this.Noise(RuntimeServices.InvokeBinaryOperator("op_Addition", x, 1), y, z) + this.Noise(x, RuntimeServices.InvokeBinaryOperator("op_Subtraction", y, 1), z) + this.Noise(x, RuntimeServices.InvokeBinaryOperator("op_Addition", y, 1), z) + this.Noise(x, y, RuntimeServices.InvokeBinaryOperator("op_Subtraction", z, 1)) + this.Noise(x, y, RuntimeServices.InvokeBinaryOperator("op_Addition", z, 1));
        var corners = vertices / 12f;
        var face = this.Noise(x, y, z) / 2f;
        return corners + face;
    }

    /// <summary>
    /// Samples SNoise at the eight lattice corners around the point and interpolates along x into
    /// four values, then along y into two, then along z into one. For example, x=2.25 uses corners
    /// at 2 and 3 with a fraction of 0.25.
    /// </summary>
    [Boo.Lang.DuckTyped()]
    public virtual object InterpolatedNoise(object x, object y, object z)
    {
        var integer_X = (float)(Mathf.Floor(RuntimeServices.UnboxSingle(x)));
        var fractional_X = RuntimeServices.InvokeBinaryOperator("op_Subtraction", x, integer_X);
        var integer_Y = (float)(Mathf.Floor(RuntimeServices.UnboxSingle(y)));
        var fractional_Y = RuntimeServices.InvokeBinaryOperator("op_Subtraction", y, integer_Y);
        var integer_Z = (float)(Mathf.Floor(RuntimeServices.UnboxSingle(z)));
        var fractional_Z = RuntimeServices.InvokeBinaryOperator("op_Subtraction", z, integer_Z);
        var v1 = this.SNoise(integer_X, integer_Y, integer_Z);
        var v2 = this.SNoise(RuntimeServices.InvokeBinaryOperator("op_Addition", integer_X, 1), integer_Y, integer_Z);
        var v3 = this.SNoise(integer_X, RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Y, 1), integer_Z);
        var v4 = this.SNoise(RuntimeServices.InvokeBinaryOperator("op_Addition", integer_X, 1), RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Y, 1), integer_Z);
        var v5 = this.SNoise(integer_X, integer_Y, RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Z, 1));
        var v6 = this.SNoise(RuntimeServices.InvokeBinaryOperator("op_Addition", integer_X, 1), integer_Y, RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Z, 1));
        var v7 = this.SNoise(integer_X, RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Y, 1), RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Z, 1));
        var v8 = this.SNoise(RuntimeServices.InvokeBinaryOperator("op_Addition", integer_X, 1), RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Y, 1), RuntimeServices.InvokeBinaryOperator("op_Addition", integer_Z, 1));
        // The pairs v1/v2, v3/v4, v5/v6 and v7/v8 differ only in x, so x is resolved first; the
        // results then pair up by y, then by z.
        var i1 = this.Curve(v1, v2, fractional_X);
        var i2 = this.Curve(v3, v4, fractional_X);
        var i3 = this.Curve(v5, v6, fractional_X);
        var i4 = this.Curve(v7, v8, fractional_X);
        var j1 = this.Curve(i1, i2, fractional_Y);
        var j2 = this.Curve(i3, i4, fractional_Y);
        return this.Curve(j1, j2, fractional_Z);
    }

    public virtual float Perlin(object x, object y, object z)
    {
        var total = (float)0;
        var fre = 0f;
        // Octave i samples at frequency 2^i with amplitude persistence^i, so with the defaults the
        // total is N(p) + 0.5*N(2p). With octaves at 0 the loop is skipped and the result is 0.
        for (var i = 0; i < this.octaves; i++)
        {
            fre = Mathf.Pow((float)2, (float)i);
            var amp = Mathf.Pow(this.persistence, (float)i);
            total = RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", total, RuntimeServices.InvokeBinaryOperator("op_Multiply", this.InterpolatedNoise(RuntimeServices.InvokeBinaryOperator("op_Multiply", x, fre), RuntimeServices.InvokeBinaryOperator("op_Multiply", y, fre), RuntimeServices.InvokeBinaryOperator("op_Multiply", z, fre)), amp)));
        }
        return total;
    }

    /// <summary>
    /// Generates the block at offset (i, j), counted in blocks. All cells are filled and all cubes
    /// spawned before the first yield, so the whole block is built inside the StartCoroutine call;
    /// the coroutine then resumes a frame later and prints the elapsed time.
    /// </summary>
    public virtual IEnumerator Block(object i, object j)
    {
        // Indexed [x, y, z], where z is vertical; y becomes world Z when cubes are placed.
        var life = (float[,,])System.Array.CreateInstance(typeof(float), new int[]{ this.terrainSize, this.terrainSize, this.terrainHeight });
        // Influence (x, y, z)
        var x = 0;
        var y = 0;
        var z = 0;
        while (x < this.terrainSize)
        {
            y = 0;
            while (y < this.terrainSize)
            {
                z = 0;
                // Density starts at 1 - 2z/terrainHeight, e.g. 1 at z=0, 0.5 at z=8 and 0 at z=16
                // for height 32, and noise then shifts it. Noise is sampled at world cell
                // coordinates (x + i*terrainSize)/detailSize so adjacent blocks line up, with the
                // vertical axis passed as the second argument.
                while (z < this.terrainHeight)
                {
                    // Create height map
                    life[x, y, z] = (1 - (2 * ((float)z / this.terrainHeight)));
                    // Create the height with Perlin
                    life[x, y, z] += this.Perlin(RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.InvokeBinaryOperator("op_Addition", (float)x, RuntimeServices.InvokeBinaryOperator("op_Multiply", i, this.terrainSize)), this.detailSize), (float)z / this.detailSize, RuntimeServices.InvokeBinaryOperator("op_Division", RuntimeServices.InvokeBinaryOperator("op_Addition", (float)y, RuntimeServices.InvokeBinaryOperator("op_Multiply", j, this.terrainSize)), this.detailSize));
                    z += 1;
                }
                y += 1;
            }
            x += 1;
        }
        // Grass
        x = 0;
        y = 0;
        z = 0;
        while (x < this.terrainSize)
        {
            y = 0;
            while (y < this.terrainSize)
            {
                z = 0;
                while (z < this.terrainHeight)
                {
                    // Positive density means solid, and only solid cells can spawn a cube.
                    if (life[x, y, z] > 0)
                    {
                        // Cells on the grid boundary always get a cube; testing them first also
                        // keeps the neighbour lookups below inside the array.
                        if (x == 0 || y == 0 || z == 0 || x + 1 == this.terrainSize || y + 1 == this.terrainSize || z + 1 == this.terrainHeight)
                        {
                            // The position swaps axes: grid y goes to world Z and grid z to world
                            // Y, each offset by the block index times terrainSize.
                            Object.Instantiate(this.cube, new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", (float)x, RuntimeServices.InvokeBinaryOperator("op_Multiply", i, this.terrainSize))), z, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", (float)y, RuntimeServices.InvokeBinaryOperator("op_Multiply", j, this.terrainSize)))), this.transform.rotation);
                        }
                        else if (life[x, y, z - 1] <= 0 || life[x, y, z + 1] <= 0 || life[x, y - 1, z] <= 0 || life[x, y + 1, z] <= 0 || life[x - 1, y, z] <= 0 || life[x + 1, y, z] <= 0)
                        {
                            // Interior solid cells spawn a cube only when at least one of their
                            // six neighbours is empty, so fully enclosed cells are skipped.
                            GameObject cubeInstance = (GameObject)Object.Instantiate(this.cube, new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", (float)x, RuntimeServices.InvokeBinaryOperator("op_Multiply", i, this.terrainSize))), z, RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", (float)y, RuntimeServices.InvokeBinaryOperator("op_Multiply", j, this.terrainSize)))), this.transform.rotation);
                        }
                    }
                    z += 1;
                }
                y += 1;
            }
            x += 1;
        }
        // Resumes on the next frame. Because t was truncated, the printed figure can exceed the
        // true elapsed time by up to a second.
        yield return null;
        print(Time.realtimeSinceStartup - this.t);
    }

    public virtual void Start()
    {
        // Blocks are started row by row, and each Block call does all its generation at once.
        this.t = ((int)(Time.realtimeSinceStartup));
        // Block
        for (var ix = 0; ix < this.terrainBlocks; ix++)
        {
            for (var jx = 0; jx < this.terrainBlocks; jx++)
            {
                this.StartCoroutine(this.Block(ix, jx));
            }
        }
    }

    public virtual void Main()
    {
    }
}
