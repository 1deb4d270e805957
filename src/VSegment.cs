/*
 * Holds a distance constraint between two VPoints. Its rest length, hypotenuse, is either measured
 * from their current positions or passed in.
 */
using UnityEngine;

public class VSegment
{
	public VPoint point1;
	public VPoint point2;
	public float hypotenuse;
	
	public VSegment(VPoint point1, VPoint point2)
	{
		this.point1 = point1;
		this.point2 = point2;
		
		float dx = point1.x - point2.x;
		float dy = point1.y - point2.y;
		
		hypotenuse = Mathf.Sqrt(dx*dx + dy*dy);
	}
	
	
	public VSegment(VPoint point1, VPoint point2, float h)
	{
		this.point1 = point1;
		this.point2 = point2;
		
		hypotenuse = h;
	}
	
	
	public void Contract(float delta)
	{
		float dx = point2.x - point1.x;
		float dy = point2.y - point1.y;
		
		float h = Mathf.Sqrt(dx*dx + dy*dy);
		float dh = hypotenuse - h;
		// Each end moves by half the length error along the segment. With rest 0.4 and actual
		// length 0.5, dh is -0.1 and both points move 0.05 toward each other.
		float ox = dh * dx/h * 0.5f;
		float oy = dh * dy/h * 0.5f;
		
		point1.x -= ox;
		point1.y -= oy;
		point2.x += ox;
		point2.y += oy;
	}
}
