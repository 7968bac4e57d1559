/*
 * Builds a 32 by 32 tile island from a map image in which each tile covers 16 by 16 pixels. White
 * pixels mean water, and coloured marker pixels become interest points. setup fills the tiles and
 * collects markers, turns point markers into the points list and path markers into paths between
 * the best-fitting pair of points, then sets coastal flags and ocean distances. After XML loading,
 * deserialized must run to relink paths to the shared points.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class IslandMapDefinition
{
	public int width;
	
	public int height;
	
	public IslandMapTileDefinition[] tiles;
	
	public List<IslandMapPathDefinition> paths = new List<IslandMapPathDefinition>();
	
	public List<IslandMapPointDefinition> points = new List<IslandMapPointDefinition>();
	
	public List<IslandMapThemePointDefinition> themes = new List<IslandMapThemePointDefinition>();
	
	public static IslandMapDefinition create()
	{
		IslandMapDefinition imdef = new IslandMapDefinition();
		imdef.setup();
		return imdef;
	}
	
	/// <summary>
	/// Colours match when their red, green and blue differences add up to less than 0.2; for
	/// example, white against (0.9, 0.95, 1.0) sums to 0.15 and matches. Alpha is ignored.
	/// </summary>
	public bool sortOf(Color a, Color b)
	{
		float dist = Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b);
		return dist < 0.2f;
	}
	
	/// <summary>
	/// rotatex and rotatey turn an offset by quarter turns: rotation 1 maps (x, y) to (y, -x),
	/// rotation 2 to (-x, -y), and any other value except 0 to (-y, x).
	/// </summary>
	public int rotatex(int x, int y, int rotation)
	{
		if(rotation == 0)
		{
			return x;
		}
		if(rotation == 1)
		{
			return y;
		}
		if(rotation == 2)
		{
			return -x;
		}
		return -y;
	}
	
	public int rotatey(int x, int y, int rotation)
	{
		if(rotation == 0)
		{
			return y;
		}
		if(rotation == 1)
		{
			return -x;
		}
		if(rotation == 2)
		{
			return -y;
		}
		return x;
	}
	
	public IslandMapPointDefinition fixPoint(IslandMapPointDefinition pdef)
	{
		return points[pdef.n];
	}
	
	public List<IslandMapPointDefinition> fixPoints(List<IslandMapPointDefinition> pdefs)
	{
		List<IslandMapPointDefinition> ret = new List<IslandMapPointDefinition>();
		
		foreach(IslandMapPointDefinition pdef in pdefs)
		{
			ret.Add(fixPoint(pdef));
		}
		return ret;
	}
	
	/// <summary>
	/// XmlSerializer does not keep shared references, so path endpoints come back as separate
	/// copies. This swaps each one for the entry in points with the same n, so points must already
	/// be filled.
	/// </summary>
	public void deserialized()
	{
		foreach(IslandMapPathDefinition pdef in paths)
		{
			pdef.startPoint = fixPoint(pdef.startPoint);
			pdef.endPoint = fixPoint(pdef.endPoint);
			
			pdef.midPoints = fixPoints(pdef.midPoints);
		}	
	}
	
	public void setup()
	{
		points = new List<IslandMapPointDefinition>();

		width = 32;
		height = 32;
		
		tiles = new IslandMapTileDefinition[width*height];
		
		
		
		
		
		int mapUsed = Random.Range(0,4);
		
		string mapIdentifier = "map0" + mapUsed;
		if(GameConfig.showEditor)
		{
			mapIdentifier = "randommap00";
		}
		
		Texture2D listPixels = ResourcesTools.Load(mapIdentifier) as Texture2D;
		
		List<InterestPoint> allInterestPoints = new List<InterestPoint>();
		
		bool xFlipped = Random.Range(0,100) < 50;
		bool yFlipped = Random.Range(0,100) < 50;
		int rotation = Random.Range(0,4);
		
		int w2 = width*16;
		int h2 = height*16;
		
		xFlipped = false;
		yFlipped = false;
		rotation = 0;
		
		// Both loops cover 512 pixels, which is 32 tiles of 16 pixels; cx and cy give the pixel's
		// tile, so pixel (37, 5) lies in tile (2, 0).
		for(int x = 0; x < h2; x++)
		{
			for(int y = 0; y < w2; y++)
			{
				
				int cx = x/16;
				int cy = y/16;
				
				
				
				
				int tx = x;
				int ty = y;
				
				if(xFlipped)
				{
					tx = w2-1-tx;
				}
				if(yFlipped)
				{
					ty = h2-1-ty;
				}
				
				
				int rx = w2/2 + rotatex(tx-w2/2,ty-h2/2,rotation);
				int ry = h2/2 + rotatey(tx-w2/2,ty-h2/2,rotation);
				Color pixel = listPixels.GetPixel(rx,ry);
				
				
				
				IslandMapTileDefinition tile;
				
				// tiles starts out all null, so the first pixel of each tile creates it and later
				// pixels reuse it.
				if(getTile(cx,cy) == null)
				{
					tile = IslandMapTileDefinition.create();
				}
				else
				{
					tile = getTile(cx,cy);
				}
				
				
				
				// Every one of a tile's 256 pixels overwrites filled, so the last one visited, at
				// (16*cx+15, 16*cy+15), decides it.
				tile.filled = !sortOf(pixel,Color.white);
				
				
				// Each marker hit is stored in tile units, unless a marker of the same kind
				// already lies within half a tile in both axes.
				if(sortOf(pixel,new Color32(0, 148, 255, 255)) && !markedAlready(allInterestPoints,"midpoint",x,y))
				{
					InterestPoint ip = new InterestPoint();
					ip.x = x/(float)16;
					ip.y = y/(float)16;
					ip.def = "midpoint";
					
					allInterestPoints.Add(ip);
				}
				
				if(sortOf(pixel,new Color32(255, 216, 0, 255)) && !markedAlready(allInterestPoints,"midpath",x,y))
				{
					InterestPoint ip = new InterestPoint();
					ip.x = x/(float)16;
					ip.y = y/(float)16;
					ip.def = "midpath";
					
					allInterestPoints.Add(ip);
				}
				
				if(sortOf(pixel,new Color32(15, 2, 255, 255)) && !markedAlready(allInterestPoints,"point",x,y))
				{
					InterestPoint ip = new InterestPoint();
					ip.x = x/(float)16;
					ip.y = y/(float)16;
					ip.def = "point";
					
					allInterestPoints.Add(ip);
				}
				
				if(sortOf(pixel,new Color32(0, 255, 0, 255)) && !markedAlready(allInterestPoints,"midpathmid",x,y))
				{
					InterestPoint ip = new InterestPoint();
					ip.x = x/(float)16;
					ip.y = y/(float)16;
					ip.def = "midpathmid";
					
					allInterestPoints.Add(ip);
				}
					
				
				setTile(cx,cy,tile);
			}
		}
		
		// All points are added before any path is built, because searchForPoints and addPath read
		// the points list and its indices.
		foreach(InterestPoint ip in allInterestPoints)
		{
			if(ip.def == "point" || ip.def == "midpoint")
			{
				addPoint(ip.x,ip.y,ip.def == "midpoint");
			}
		}
		
		foreach(InterestPoint ip in allInterestPoints)
		{
			if(ip.def == "midpath" || ip.def == "midpathmid")
			{
				// A midpath marker joins two plain points; a midpathmid marker joins a pair that
				// includes at least one mid-point.
				IslandMapPointDefinition[] a1 = searchForPoints(ip.x+0,ip.y+0,ip.def == "midpathmid");
				
			
				// At least one pair must pass the filters in searchForPoints, because both results
				// are read here.
				List<IslandMapPointDefinition> mids = searchForMidPoints(a1[0].position,a1[1].position);
				
				
				{
					IslandMapPathDefinition imd = addPath(a1[0].n,a1[1].n,"random-050-005");
	
	
					imd.midPoints = new List<IslandMapPointDefinition>();
	
					foreach(IslandMapPointDefinition p in mids)
					{
						if(p != a1[0] && p != a1[1])
						{
							imd.midPoints.Add(p);
						}
					}
					
				}
				
				
				
		
			}
		}
		
		foreach(IslandMapPathDefinition pd in paths)
		{
			foreach(IslandMapPointDefinition mp in pd.midPoints)
			{
				pd.fixMidPoint(mp);
			}
		}
		
		setCoastal();
		
	}
	
	/// <summary>
	/// The first pass skips the border ring and marks a filled tile coastal when any of its
	/// neighbours is water. The second pass gives every filled tile its straight-line distance, in
	/// tiles, to the nearest coastal tile: for example, 3 for a tile three tiles east of the coast,
	/// and 0 for a coastal tile.
	/// </summary>
	public void setCoastal()
	{
		List<IslandMapTileDefinition> coastList = new List<IslandMapTileDefinition>();
		
		
		for(int x = 1; x < width-1; x++)
		{
			for(int z = 1; z < height-1; z++)
			{
				IslandMapTileDefinition tile = getTile(x,z);
				
				if(!tile.filled)
					continue;
				
				for(int i = -1; i <= 1; i++)
				{
					for(int j = -1; j <= 1; j++)
					{
						if(!getTile(x+i,z+j).filled)
						{
							tile.coastal = true;
						}
					}
				}
				
				if(tile.coastal)
				{
					coastList.Add(tile);
				}
			}
		}
		
		
		for(int x = 0; x < width; x++)
		{
			for(int z = 0; z < height; z++)
			{
				IslandMapTileDefinition tile = getTile(x,z);
				
				if(!tile.filled)
					continue;
				
				IslandMapTileDefinition closest = null;
				float closestDist = 0;
				
				foreach(IslandMapTileDefinition d in coastList)
				{
					float dx = d.x-x;
					float dz = d.y-z;
					float dist= Mathf.Sqrt(dx*dx+dz*dz);
					if(dist < closestDist || closest == null)
					{
						closest = d;
						closestDist = dist;						
						
					}
				}
				tile.oceanDistance = closestDist;
			}
		}
		
		
			
	}
	
	
	
	/// <summary>
	/// Samples 50 positions from posb toward posa, in steps of 0.02, and collects each mid-point
	/// lying within 0.2 of any sample, once, in the order it is first found.
	/// </summary>
	public List<IslandMapPointDefinition> searchForMidPoints(Vector2 posa, Vector2 posb)
	{
		List<IslandMapPointDefinition> ret = new List<IslandMapPointDefinition>();
		
		
		
		for(float i = 0; i < 1.0f; i+= 0.02f)
		{
			foreach(IslandMapPointDefinition pt in points)
			{
				if(!pt.midpoint)
				{
				}
				else
				{
				Vector2 a = posa*i + posb*(1.0f-i);
				
				if(Vector2.Distance(a,pt.position) < 0.2f)
				{
					if(!ret.Contains(pt))
					{
						ret.Add(pt);
					}
				}
				}
			}
		}
		return ret;
	}
	
	/// <summary>
	/// At each end, takes the angle in degrees between the direction to the other end and the
	/// direction to point, as given by Tools.angleDistance; only a sum under 10 counts as between.
	/// </summary>
	public bool between(Vector2 point, Vector2 a, Vector2 b)
	{
		float a1 = Tools.angleDistance(atanvec(a,b),atanvec(a,point));
		float a2 = Tools.angleDistance(atanvec(b,a),atanvec(b,point));
		
		float ds = a1+a2;
		
		return ds < 10.0f;
	}
	
	public float atanvec(Vector2 a, Vector2 b)
	{
		return 	Mathf.Atan2(b.y-a.y,b.x-a.x)*180/(Mathf.PI);
	}
	
	/// <summary>
	/// Scores each ordered pair of distinct points by the distances from the base to both points
	/// and to their midpoint, plus 1 for each mid-point endpoint. It skips pairs the base does not
	/// lie between, and pairs that break the allowMid rule. The lowest score wins, and in a tie the
	/// first pair found wins.
	/// </summary>
	public IslandMapPointDefinition[] searchForPoints(float basex, float basey, bool allowMid = false)
	{
		float bestDist = 0;
		
		IslandMapPointDefinition curpointa = null;
		
		IslandMapPointDefinition curpointb = null;
		
		
		
		
	
		
		Vector2 basepos = new Vector2(basex,basey);
		foreach(IslandMapPointDefinition idp1 in points)
		{
			foreach(IslandMapPointDefinition idp2 in points)
			{
				if(idp1 != idp2)
				{
					float d1 = Vector2.Distance(basepos,idp1.position);
					float d2 = Vector2.Distance(basepos,idp2.position);
					float d3 = Vector2.Distance((idp1.position + idp2.position)/2.0f,basepos);
					
					
					float d = d1+d2;
					
					
					d += d3;
					
					
					
					if(!between(new Vector2(basex,basey),idp1.position,idp2.position))
					{
						continue;
					}
					
					if(idp1.midpoint)
						d+=1;
					
					if(idp2.midpoint)
						d+=1;
					
					if(allowMid)
					{
						if(!idp1.midpoint && !idp2.midpoint)
						{
							continue;
						}
					}
					else
					{
						if(idp1.midpoint || idp2.midpoint)
						{
							continue;
						}
					}
					
					if(d < bestDist || curpointa == null)
					{
						bestDist = d;
						
						curpointa = idp1;
						curpointb = idp2;
					}
				}
			}
		}
		
		
		
		float angle = Mathf.Atan2(curpointb.position.y - curpointa.position.y, 
			curpointb.position.x - curpointa.position.x);
		
		
		
		// Converts radians to degrees. After Tools.fixAngle, an angle above 135 and below 315
		// swaps the pair; for example, 180, with b to the left of a, is swapped so the pair runs
		// from left to right.
		angle *= 57.2957795f;
		
		angle = Tools.fixAngle(angle);
		
		if(angle < 360-45 && angle > 180-45)
		{
			IslandMapPointDefinition temp = curpointa;
			curpointa = curpointb;
			curpointb = temp;
		}
		
		
		return new IslandMapPointDefinition[2]{curpointa,curpointb};
	}
	
	
	/// <summary>
	/// A marker drawn over several pixels, or whose anti-aliased edge also passes sortOf, is one
	/// point: a pixel of its kind within half a tile of one already found adds nothing.
	/// </summary>
	public bool markedAlready(List<InterestPoint> found, string def, int x, int y)
	{
		foreach(InterestPoint ip in found)
		{
			if(ip.def == def && Mathf.Abs(ip.x - x/(float)16) < 0.5f && Mathf.Abs(ip.y - y/(float)16) < 0.5f)
			{
				return true;
			}
		}
		return false;
	}
	
	public void addPoint(float x, float y, bool midpoint = false)
	{
		IslandMapPointDefinition ipd = new IslandMapPointDefinition();
		ipd.position = new Vector3(x,y,0);
		ipd.n = points.Count;
		ipd.midpoint = midpoint;
		
		points.Add(ipd);
	}
	
	public IslandMapPathDefinition addPath(int fromp, int top, string pathName)
	{
		IslandMapPathDefinition ipd = new IslandMapPathDefinition();
		
		ipd.startPoint = points[fromp];
		ipd.endPoint = points[top];
		ipd.level = "something!?";
		
		
		paths.Add(ipd);
		return ipd;
	}
	
	
	/// <summary>
	/// Tiles are stored row by row at index y*width+x, so (3, 2) is index 67. There is no bounds
	/// check, so x and y must lie between 0 and 31.
	/// </summary>
	public void setTile(int x, int y, IslandMapTileDefinition tile)
	{
		tile.x = x;
		tile.y = y;
		tiles[y*width+x] = tile;
	}
	
	
	
	public IslandMapTileDefinition getTile(Vector2 pos)
	{
		return getTile((int)pos.x,(int)pos.y);
	}
	public IslandMapTileDefinition getTile(int x, int y)
	{
		return tiles[y*width + x];
	}
	
	public static Vector3 tformPoint(Vector3 inp)
	{
		return inp;
	}
	
	/// <summary>
	/// Picks a path kind from whether the start and end tiles are land. Water to land gives beach,
	/// land to water gives beachflipped, water to water gives underwater?, land to land with
	/// mid-points picks one of two kinds at even odds, and anything else gives string.Empty.
	/// </summary>
	public string pathOverride(IslandMapPathDefinition path)
	{
		bool s = getTile(path.startPoint.position).filled;
		bool e = getTile(path.endPoint.position).filled;
		if(!s && e)
		{
			return "beach";
		}
		if(s && !e)
		{
			return "beachflipped";
		}
		if(!s && !e)
		{
			return "underwater?";
		}
		if(path.midPoints.Count > 0)
		{
			if(Random.Range(0,100) < 50)
			{
				return "plains?";
			}
			else
			{
				return "caveflat?";
			}
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// For mountains, strength grows inland: 0.4 plus a tenth of the ocean distance, so 0.7 three
	/// tiles in. For sand it falls from 1 on the coast to 0.5 two tiles in and 0 from four tiles
	/// on. Water tiles give 0 and 0.5 for those two themes, and an unknown theme gives 0.
	/// </summary>
	public float getThemeStrength(Vector2 point, string theme)
	{
		
		IslandMapTileDefinition tile = getTile(point);
		
		
		
		if(tile != null)
		{
			if(theme == "mountains")
			{
				if(!tile.filled)
				{
					return 0.0f;
				}
				return 0.4f + tile.oceanDistance/10.0f;
			}
			if(theme == "sand")
			{
				if(!tile.filled)
				{
					return 0.5f;
				}
				return Mathf.Max(0.0f, 1.0f - tile.oceanDistance/4.0f);
			}
			if(theme == "树")
			{
				// This theme gets more negative with distance from the coast; for example, -0.5
				// four tiles inland.
				return -tile.oceanDistance/8.0f;
			}
		}
		return 0;
	}
}
