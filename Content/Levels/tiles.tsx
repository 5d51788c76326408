<?xml version="1.0" encoding="UTF-8"?>
<tileset version="1.10" name="tiles" tilewidth="50" tileheight="50" tilecount="200" columns="20">
 <image source="tiles.png" width="1000" height="500"/>
 <tile id="0">
  <properties>
   <property name="TileCollision" value="Impassable"/>
  </properties>
 </tile>
 <tile id="1">
  <properties>
   <property name="TileCollision" value="Platform"/>
  </properties>
 </tile>
 <tile id="2">
  <properties>
   <property name="TileCollision" value="Brakes"/>
  </properties>
 </tile>
 <tile id="3">
  <properties>
   <property name="TileCollision" value="Spikes"/>
  </properties>
 </tile>
</tileset>
