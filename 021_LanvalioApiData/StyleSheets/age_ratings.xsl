<?xml version="1.0" encoding="utf-8"?>
<!-- Turns AgeRating's age_rating_data.xml into the AgeRatings data kept with the AgeRatingItem
     documentation: each rating system with the rating strings scripts pass to
     AgeRatingItem.Create (DISPLAYSYSTEM_DISPLAYRATING) and its content descriptors, and each
     country with the systems it uses. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:template match="/age_rating_data">
    <age_ratings>
      <xsl:for-each select="rating_system">
        <xsl:variable name="system" select="@display_name" />
        <rating_system name="{$system}">
          <rating value="{$system}" />
          <xsl:for-each select="rating">
            <rating value="{concat($system, '_', @display_name)}" />
          </xsl:for-each>
          <xsl:for-each select="content_descriptor">
            <content_descriptor name="{@name}" />
          </xsl:for-each>
        </rating_system>
      </xsl:for-each>
      <xsl:for-each select="country">
        <country code="{@code}" name="{@name}">
          <xsl:for-each select="rating_system">
            <xsl:variable name="name" select="@name" />
            <rating_system name="{/age_rating_data/rating_system[@name = $name]/@display_name}" />
          </xsl:for-each>
        </country>
      </xsl:for-each>
    </age_ratings>
  </xsl:template>
</xsl:stylesheet>
